/*
 * Request filter that leaves the match decision to a supplied predicate; the parameterless
 * constructor, which All uses, accepts every request.
 */
using CommunityToolkit.Diagnostics;
using System;
using System.Net.Http;

namespace CyroRex.Expose.Net.Client.Routing;

public class DelegateExposeRouterRequestFilter : Filter<HttpRequestMessage>, IExposeRouterRequestFilter
{
    public static readonly DelegateExposeRouterRequestFilter All = new();

    private readonly Func<HttpRequestMessage, bool> _filter;

    public DelegateExposeRouterRequestFilter()
    {
        _filter = delegate { return true; };
    }

    public DelegateExposeRouterRequestFilter(Func<HttpRequestMessage, bool> filter)
    {
        Guard.IsNotNull(filter, nameof(filter));
        _filter = filter;
    }

    public override bool Matches(HttpRequestMessage requestMessage)
    {
        // Any exception thrown by the predicate propagates to the caller.
        return _filter(requestMessage);
    }
}
