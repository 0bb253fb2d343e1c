/*
 * Named routing rule that asynchronously evaluates an HTTP request message into a rule result.
 */
namespace CyroRex.Expose.Net.Routing.Rules;

public interface IExposeRouterRule
{
    string Name { get; }

    Task<RouterRuleRouteResult> RouteAsync(HttpRequestMessage requestMessage, CancellationToken cancellationToken = default);
}
