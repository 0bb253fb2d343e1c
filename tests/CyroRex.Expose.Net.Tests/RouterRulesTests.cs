using System.Net.Http;
using CyroRex.Expose.Net.Routing;
using CyroRex.Expose.Net.Routing.Rules;
using Xunit;

namespace CyroRex.Expose.Net.Tests;

public class RouterRulesTests
{
    /// <summary>
    /// The pattern matches "/api" and "/api/...", but not "/apix".
    /// </summary>
    private static readonly DefaultExposeRouterRequestFilter ApiPaths = new()
    {
        Uri = new DefaultExposeRouterRequestUriFilter { Path = "^/api(/|$)" },
    };

    private static Task<RouterRouteResult> RouteAsync(ExposeRouterOptions options, string url) =>
        new ExposeRouter(options).RouteAsync(new HttpRequestMessage(HttpMethod.Get, url));

    [Fact]
    public async Task Allow_rule_passes_matching_requests_and_the_default_denies_the_rest()
    {
        var options = new ExposeRouterOptions { DefaultRouteAction = RouteAction.Deny };
        options.Rules.Add(new AllowExposeRouterRule(ApiPaths));

        Assert.Equal(RouteAction.Allow, (await RouteAsync(options, "http://127.0.0.1:5000/api/ping")).Action);
        Assert.Equal(RouteAction.Deny, (await RouteAsync(options, "http://127.0.0.1:5000/admin")).Action);
    }

    [Fact]
    public async Task The_last_matching_rule_wins()
    {
        var options = new ExposeRouterOptions { DefaultRouteAction = RouteAction.Allow };
        options.Rules.Add(new AllowExposeRouterRule(ApiPaths));
        options.Rules.Add(new DenyExposeRouterRule(new DefaultExposeRouterRequestFilter
        {
            Uri = new DefaultExposeRouterRequestUriFilter { Path = "^/api/secret" },
        }));

        // Both rules match /api/secret, and the deny rule added later decides.
        Assert.Equal(RouteAction.Deny, (await RouteAsync(options, "http://127.0.0.1:5000/api/secret")).Action);
        Assert.Equal(RouteAction.Allow, (await RouteAsync(options, "http://127.0.0.1:5000/api/ping")).Action);
    }

    [Fact]
    public async Task Prefix_rule_rewrites_path_and_query_and_a_rule_without_action_takes_the_default()
    {
        var options = new ExposeRouterOptions { DefaultRouteAction = RouteAction.Deny };
        // "/api/" plus "/v1/items" becomes "/api/v1/items" without a doubled slash. The rule's
        // query comes first and the original "page=2" follows after '&'.
        options.Rules.Add(new PrefixExposeRouterRule("/api/", "?tenant=1", RouteAction.Allow));

        var routed = await RouteAsync(options, "http://127.0.0.1:5000/v1/items?page=2");

        Assert.Equal(RouteAction.Allow, routed.Action);
        Assert.Equal("http://127.0.0.1:5000/api/v1/items?tenant=1&page=2", routed.RequestMessage.RequestUri!.ToString());

        var noAction = new ExposeRouterOptions { DefaultRouteAction = RouteAction.Deny };
        // With no action of its own, the rule still rewrites the path while the default action
        // decides: "/api" plus "/ping" gives "/api/ping", denied.
        noAction.Rules.Add(new PrefixExposeRouterRule("/api"));
        var fallback = await RouteAsync(noAction, "http://127.0.0.1:5000/ping");
        Assert.Equal(RouteAction.Deny, fallback.Action);
        Assert.Equal("/api/ping", fallback.RequestMessage.RequestUri!.AbsolutePath);
    }

    [Fact]
    public void Rules_with_the_same_name_filter_and_rewriter_are_added_once()
    {
        var options = new ExposeRouterOptions();

        Assert.True(options.Rules.TryAdd(new AllowExposeRouterRule(ApiPaths, "api")));
        // Duplicates are judged by name, filter and rewriter, not by action, so this deny rule
        // counts as already present.
        Assert.False(options.Rules.TryAdd(new DenyExposeRouterRule(ApiPaths, "api")));
        Assert.Single(options.Rules);
    }
}
