/*
 * Rule that allows matching requests without rewriting them, with an optional name.
 */
namespace CyroRex.Expose.Net.Client.Routing.Rules;

public class AllowExposeRouterRule : DefaultExposeRouterRule
{
    public AllowExposeRouterRule(DefaultExposeRouterRequestFilter filter, string? name = null)
        : base(filter, DefaultExposeRouterRequestRewriter.NoRewrite, RouteAction.Allow, name)
    { }
}
