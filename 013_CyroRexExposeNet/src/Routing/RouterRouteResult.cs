/*
 * Pairs an allow or deny decision with the request it applies to. Results come from the Allow and
 * Deny factories or internal code, and Guard rejects a null request.
 */
using CommunityToolkit.Diagnostics;
using System.Net.Http;

namespace CyroRex.Expose.Net.Routing;

public sealed class RouterRouteResult
{
    internal RouterRouteResult(RouteAction action, HttpRequestMessage requestMessage)
    {
        Guard.IsNotNull(requestMessage);

        Action = action;
        RequestMessage = requestMessage;
    }

    public RouteAction Action { get; }
    public HttpRequestMessage RequestMessage { get; }

    public static RouterRouteResult Deny(HttpRequestMessage requestMessage)
    {
        return new RouterRouteResult(RouteAction.Deny, requestMessage);
    }

    public static RouterRouteResult Allow(HttpRequestMessage requestMessage)
    {
        return new RouterRouteResult(RouteAction.Allow, requestMessage);
    }
}
