/*
 * A routing rule that tests a request with a filter and, on a match, rewrites it and reports its
 * action. RouteAsync runs synchronously and returns a completed task. A request that does not
 * match yields the default result, which the router treats as no match. A missing filter or
 * rewriter falls back to DelegateExposeRouterRequestFilter.All or
 * DefaultExposeRouterRequestRewriter.NoRewrite.
 */
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net.Client.Routing.Rules;

public class ExposeRouterRule : IExposeRouterRule
{
    private readonly IExposeRouterRequestFilter? _filter;
    private readonly IExposeRouterRequestRewriter? _rewriter;

    protected ExposeRouterRule()
    {
    }

    public ExposeRouterRule(IExposeRouterRequestFilter? filter, IExposeRouterRequestRewriter? rewriter, RouteAction? action, string? name = null)
    {
        Filter = filter;
        Rewriter = rewriter;
        Action = action;
        Name = name;
    }

    public string? Name { get; }
    public IExposeRouterRequestFilter Filter { get => _filter ?? DelegateExposeRouterRequestFilter.All; [param: AllowNull] init => _filter = value; }
    public IExposeRouterRequestRewriter Rewriter { get => _rewriter ?? DefaultExposeRouterRequestRewriter.NoRewrite; [param: AllowNull] init => _rewriter = value; }
    /// <summary>
    /// Null means the rule routes without an action of its own, and the router then applies its
    /// default action.
    /// </summary>
    public RouteAction? Action { get; }


    public Task<RouterRuleRouteResult> RouteAsync(HttpRequestMessage requestMessage, CancellationToken cancellationToken = default)
    {
        // Cancellation is checked only once, before the filter runs.
        cancellationToken.ThrowIfCancellationRequested();

        return Task.FromResult(TryRoute(requestMessage));
    }

    protected virtual bool Matches(HttpRequestMessage requestMessage)
    {
        return Filter.Matches(requestMessage);
    }

    protected virtual void Rewrite(HttpRequestMessage requestMessage)
    {
        Rewriter.Rewrite(requestMessage);
    }

    private RouterRuleRouteResult TryRoute(HttpRequestMessage requestMessage)
    {
        if (Matches(requestMessage))
        {
            // The request is changed in place, so later rules and the final result see the
            // rewritten request.
            Rewrite(requestMessage);

            return RouterRuleRouteResult.Routed(Action);
        }

        return default;
    }

    public static ExposeRouterRule Allow(IExposeRouterRequestFilter filter, IExposeRouterRequestRewriter? rewriter = null, string? name = null)
    {
        return new(filter, rewriter, RouteAction.Allow, name);
    }

    public static ExposeRouterRule Deny(IExposeRouterRequestFilter filter, IExposeRouterRequestRewriter? rewriter = null, string? name = null)
    {
        return new(filter, rewriter, RouteAction.Deny, name);
    }

    /// <summary>
    /// Ordinal, so "Api" and "api" are different names.
    /// </summary>
    public static readonly StringComparer NameEqualityComparer = StringComparer.Ordinal;
}
