/*
 * Rule with the given filter, no rewriting, and the Deny action.
 */
namespace CyroRex.Expose.Net.Routing.Rules;

public class DenyExposeRouterRule : DefaultExposeRouterRule
{
    public DenyExposeRouterRule(
        DefaultExposeRouterRequestFilter filter,
        string? name = default) :
    base(filter, DefaultExposeRouterRequestRewriter.NoRewrite, RouteAction.Deny, name)
    {
    }
}
