/*
 * Request filter that defers to a caller-supplied predicate. The parameterless constructor, used
 * for the shared All instance, accepts every request, and the other constructor rejects a null
 * predicate with ArgumentNullException.
 */
using System.Net.Http;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Routing;

public class DelegateExposeRouterRequestFilter :
    Filter<HttpRequestMessage>,
    IExposeRouterRequestFilter
{
    public static readonly DelegateExposeRouterRequestFilter All = new DelegateExposeRouterRequestFilter();

    private readonly Func<HttpRequestMessage, bool> _filter;


    public DelegateExposeRouterRequestFilter()
    {
        _filter = _ => true;
    }

    public DelegateExposeRouterRequestFilter(Func<HttpRequestMessage, bool> filter)
    {
        Guard.IsNotNull(filter);

        _filter = filter;
    }


    public override bool Matches(HttpRequestMessage requestMessage)
    {
        return _filter(requestMessage);
    }
}
