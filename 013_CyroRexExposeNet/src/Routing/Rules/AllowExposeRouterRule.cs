/*
 * Rule with the given filter, no rewriting, and the Allow action.
 */
namespace CyroRex.Expose.Net.Routing.Rules;

public class AllowExposeRouterRule : DefaultExposeRouterRule
{
    public AllowExposeRouterRule(
        DefaultExposeRouterRequestFilter filter,
        string? name = default) :
    base(filter, DefaultExposeRouterRequestRewriter.NoRewrite, RouteAction.Allow, name)
    {
    }
}
