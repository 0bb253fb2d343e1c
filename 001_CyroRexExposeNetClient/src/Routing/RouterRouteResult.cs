/*
 * Final routing outcome: an allow or deny action paired with the request it applies to, which
 * rules may have rewritten in place.
 */
using CommunityToolkit.Diagnostics;
using System;
using System.Net.Http;

namespace CyroRex.Expose.Net.Client.Routing;

public sealed class RouterRouteResult
{
    internal RouterRouteResult(RouteAction action, HttpRequestMessage requestMessage)
    {
        // A null request throws ArgumentNullException.
        Guard.IsNotNull(requestMessage);

        Action = action;
        RequestMessage = requestMessage;
    }

    public RouteAction Action { get; }
    public HttpRequestMessage RequestMessage { get; }

    public static RouterRouteResult Deny(HttpRequestMessage requestMessage)
        => new(RouteAction.Deny, requestMessage);

    public static RouterRouteResult Allow(HttpRequestMessage requestMessage)
        => new(RouteAction.Allow, requestMessage);
}
