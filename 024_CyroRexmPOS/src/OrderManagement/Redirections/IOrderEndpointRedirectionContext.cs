/*
 * Looks up the endpoint name an order endpoint is redirected to.
 */
namespace CyroRex.mPOS.OrderManagement.Redirections
{
    public interface IOrderEndpointRedirectionContext
    {
        bool TryGetRedirectedOrderEndpointName(string orderEndpointName, out string newOrderEndpointName);
    }
}
