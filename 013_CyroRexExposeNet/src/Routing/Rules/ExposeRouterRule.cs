/*
 * A routing rule that checks a request against its filter and, on a match, rewrites the request in
 * place and reports the rule's action. A null filter falls back to matching all requests, and a
 * null rewriter falls back to leaving the request unchanged. Matches and Rewrite are virtual hooks
 * for subclasses. The async method does its work synchronously and returns a completed task.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net.Routing.Rules;

public class ExposeRouterRule : IExposeRouterRule
{
    private readonly IExposeRouterRequestFilter? _filter;
    private readonly IExposeRouterRequestRewriter? _rewriter;

    /// <summary>
    /// Leaves filter, rewriter, action and name null, so the fallbacks in the getters apply.
    /// </summary>
    protected ExposeRouterRule() { }

    public ExposeRouterRule(IExposeRouterRequestFilter? filter, IExposeRouterRequestRewriter? rewriter,
        RouteAction? action,
        string? name = default)
    {
        Filter = filter;
        Rewriter = rewriter;
        Action = action;
        Name = name;
    }
    public string? Name { get; }
    public IExposeRouterRequestFilter Filter
    {
        get
        {
            // The stored field stays null; the fallback is applied on each read.
            return _filter ?? DelegateExposeRouterRequestFilter.All;
        }
        [param: AllowNull]
        init
        {
            _filter = value;
        }
    }

    public IExposeRouterRequestRewriter Rewriter
    {
        get
        {
            return _rewriter ?? DefaultExposeRouterRequestRewriter.NoRewrite;
        }
        [param: AllowNull]
        init
        {
            _rewriter = value;
        }
    }
    /// <summary>
    /// May be null, in which case a match still reports IsRouted true with no action.
    /// </summary>
    public RouteAction? Action { get; }

    /// <summary>
    /// Ordinal and case-sensitive; the rule collection and equality code share it.
    /// </summary>
    public static readonly StringComparer NameEqualityComparer = StringComparer.Ordinal;

    public Task<RouterRuleRouteResult> RouteAsync(HttpRequestMessage requestMessage, CancellationToken cancellationToken = default)
    {
        // Cancellation is checked once, before any work; once matching starts it cannot be
        // cancelled.
        cancellationToken.ThrowIfCancellationRequested();

        var result = TryRoute(requestMessage);

        return Task.FromResult(result);
    }

    protected virtual bool Matches(HttpRequestMessage requestMessage)
    {
        return Filter.Matches(requestMessage);
    }

    /// <summary>
    /// Mutates the caller's request message, so the change is visible after routing returns.
    /// </summary>
    protected virtual void Rewrite(HttpRequestMessage requestMessage)
    {
        Rewriter.Rewrite(requestMessage);
    }

    /// <summary>
    /// The rewrite only happens on a match; a request that fails the filter is not touched.
    /// </summary>
    private RouterRuleRouteResult TryRoute(HttpRequestMessage requestMessage)
    {
        var isMatch = Matches(requestMessage);
        if (isMatch)
        {
            Rewrite(requestMessage);

            return RouterRuleRouteResult.Routed(Action);
        }

        // The default struct means not routed, with a null action.
        return default;
    }

    /// <summary>
    /// A null rewriter here falls back to leaving the request unchanged.
    /// </summary>
    public static ExposeRouterRule Allow(IExposeRouterRequestFilter filter, IExposeRouterRequestRewriter? rewriter = default, string? name = default)
    {
        return new ExposeRouterRule(filter, rewriter, RouteAction.Allow, name);
    }

    public static ExposeRouterRule Deny(IExposeRouterRequestFilter filter, IExposeRouterRequestRewriter? rewriter = default, string? name = default)
    {
        return new ExposeRouterRule(filter, rewriter, RouteAction.Deny, name);
    }
}
