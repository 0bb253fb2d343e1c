/*
 * Names three initialization stages: not started, in progress and done.
 */
namespace WellaLio.Application.Domain
{
    internal enum InitializationState
    {
        NotInitialized,
        Initializing,
        Initialized,
    }
}
