/*
 * Rule that denies matching requests without rewriting them, with an optional name.
 */
namespace CyroRex.Expose.Net.Client.Routing.Rules;

public class DenyExposeRouterRule : DefaultExposeRouterRule
{
    public DenyExposeRouterRule(DefaultExposeRouterRequestFilter filter, string? name = null)
        : base(filter, DefaultExposeRouterRequestRewriter.NoRewrite, RouteAction.Deny, name)
    { }
}
