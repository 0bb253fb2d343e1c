/*
 * Provides the Client instance that callers use.
 */
namespace WellaLio
{
    public interface IClientProvider
    {
        Client GetClient();
    }
}
