/*
 * Decides whether a request is allowed or denied by asking a mutable list of rules, falling back
 * to a configured default action. Rule changes and route calls lock on the Rules object, so a rule
 * added mid-route does not disturb a route in progress. Every rule is evaluated for each request,
 * and the last rule that reports the request as routed decides the outcome.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using System.Net.Http;

namespace CyroRex.Expose.Net.Routing;

public class ExposeRouter : IExposeRouter
{
    public ExposeRouter(
        ExposeRouterOptions options,
        ILogger<ExposeRouter>? logger = null)
        : this(Options.Create(options), logger)
    {
    }

    public ExposeRouter(
        IOptions<ExposeRouterOptions> options,
        ILogger<ExposeRouter>? logger = null)
    {
        Guard.IsNotNull(options);

        var routerOptions = options.Value;
        // Rules from the options are wrapped in a writable ExposeRouterRules so that AddRule and
        // InsertRule can change it later.
        Rules = new ExposeRouterRules(routerOptions.Rules, isReadOnly: false);
        DefaultRouteAction = routerOptions.DefaultRouteAction;
        Logger = logger ?? NullLogger<ExposeRouter>.Instance;
    }

    protected RouteAction DefaultRouteAction { get; }
    protected ILogger Logger { get; }

    public ExposeRouterRules Rules { get; }


    public void AddRule(Rules.IExposeRouterRule rule)
    {
        // Rules itself is the lock object, shared with InsertRule and the snapshot taken in
        // RouteAsync.
        lock (Rules)
        {
            Guard.IsNotNull(rule);

            Rules.Add(rule);
        }
    }

    public void InsertRule(int index, Rules.IExposeRouterRule rule)
    {
        lock (Rules)
        {
            Guard.IsNotNull(rule);

            Rules.Insert(index, rule);
        }
    }


    public virtual async Task<RouterRouteResult> RouteAsync(
        HttpRequestMessage requestMessage,
        CancellationToken cancellationToken = default)
    {
        IReadOnlyList<Rules.IExposeRouterRule> snapshot;
        lock (Rules)
        {
            // Copying the rules under the lock lets the awaits below run without holding it, and
            // lets rules be added while earlier requests are still being routed.
            snapshot = Rules.ToList();
        }

        var routedResult = default(Rules.RouterRuleRouteResult);
        // No loop exit on a match: with rules A (routes to Deny), B (not routed) and C (routes to
        // Allow), the result comes from C and is Allow.
        foreach (var rule in snapshot)
        {
            var routeResult = await rule.RouteAsync(requestMessage, cancellationToken).ConfigureAwait(false);
            if (routeResult.IsRouted == true)
            {
                routedResult = routeResult;
            }
        }

        if (routedResult.IsRouted == false)
        {
            return GetRouteResultForNonRoutedRequest(requestMessage, DefaultRouteAction);
        }

        // A routed result that carries no action falls back to the default action.
        return new RouterRouteResult(routedResult.Action ?? DefaultRouteAction, requestMessage);
    }

    private static RouterRouteResult GetRouteResultForNonRoutedRequest(HttpRequestMessage requestMessage, RouteAction defaultRouteAction)
    {
        return defaultRouteAction switch
        {
            RouteAction.Deny => RouterRouteResult.Deny(requestMessage),
            RouteAction.Allow => RouterRouteResult.Allow(requestMessage),
            _ => throw new NotSupportedException(),
        };
    }
}
