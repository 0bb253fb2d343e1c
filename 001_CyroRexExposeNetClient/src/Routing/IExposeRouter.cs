/*
 * Asynchronously routes an incoming HTTP request message to a router result.
 */
namespace CyroRex.Expose.Net.Routing;

public interface IExposeRouter
{
    Task<RouterRouteResult> RouteAsync(HttpRequestMessage requestMessage, CancellationToken cancellationToken = default);
}
