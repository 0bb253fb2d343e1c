/*
 * Decides whether an HTTP request is allowed or denied by passing it through an ordered rule list.
 * Rules and a default action come from options; AddRule and InsertRule change the router's own
 * copy under a lock, and RouteAsync works on a snapshot taken under that lock. The last rule that
 * reports a match decides. A matched rule without an action, or no match at all, falls back to the
 * default action.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using CyroRex.Expose.Net.Client.Routing.Rules;

namespace CyroRex.Expose.Net.Client.Routing;

public class ExposeRouter : IExposeRouter
{
    public ExposeRouter(ExposeRouterOptions options, ILogger<ExposeRouter>? logger = null)
        : this(Options.Create(options), logger)
    { }

    public ExposeRouter(IOptions<ExposeRouterOptions> options, ILogger<ExposeRouter>? logger = null)
    {
        Guard.IsNotNull(options);

        ExposeRouterOptions optionsValue = options.Value;

        // Builds a separate collection from the options' rules, so later changes to the options
        // object do not reach this router.
        Rules = new(optionsValue.Rules);
        DefaultRouteAction = optionsValue.DefaultRouteAction;
        Logger = logger ?? NullLogger<ExposeRouter>.Instance;
    }


    protected RouteAction DefaultRouteAction { get; }
    protected ILogger Logger { get; }
    public ExposeRouterRules Rules { get; }


    public void AddRule(IExposeRouterRule rule)
    {
        lock (Rules)
        {
            Guard.IsNotNull(rule);

            Rules.Add(rule);
        }
    }

    public void InsertRule(int index, IExposeRouterRule rule)
    {
        lock (Rules)
        {
            Guard.IsNotNull(rule);

            Rules.Insert(index, rule);
        }
    }

    public virtual async Task<RouterRouteResult> RouteAsync(HttpRequestMessage requestMessage, CancellationToken cancellationToken = default)
    {
        IReadOnlyList<IExposeRouterRule> rules;
        lock (Rules)
        {
            // The copy lets the loop await each rule outside the lock, since a lock cannot be held
            // across await.
            rules = Rules.ToList();
        }

        RouterRuleRouteResult routedResult = default;
        // There is no early exit. Every rule runs, and may rewrite the request, even after a
        // match, and a later match replaces an earlier one.
        foreach (IExposeRouterRule rule in rules)
        {
            RouterRuleRouteResult result = await rule.RouteAsync(requestMessage, cancellationToken).ConfigureAwait(false);
            if (result.IsRouted)
            {
                routedResult = result;
            }
        }

        return routedResult.IsRouted
            ? new(routedResult.Action ?? DefaultRouteAction, requestMessage)
            : GetRouteResultForNonRoutedRequest(requestMessage, DefaultRouteAction);
    }

    /// <summary>
    /// Any RouteAction value other than Deny and Allow throws NotSupportedException.
    /// </summary>
    private static RouterRouteResult GetRouteResultForNonRoutedRequest(HttpRequestMessage requestMessage, RouteAction defaultRouteAction)
        => defaultRouteAction switch
        {
            RouteAction.Deny => RouterRouteResult.Deny(requestMessage),
            RouteAction.Allow => RouterRouteResult.Allow(requestMessage),
            _ => throw new NotSupportedException(),
        };
}
