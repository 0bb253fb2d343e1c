/*
 * Lifetime stages of an instance: not yet created, created, disposed.
 */
namespace WellaLio.API.DependencyInjection
{
    public enum InstanceLifetimeState
    {
        Uninstantiated,
        Instantiated,
        Disposed
    }
}
