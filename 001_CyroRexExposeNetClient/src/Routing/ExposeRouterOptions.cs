/*
 * Holds the initial rule list and the action used when no rule decides.
 */
using CyroRex.Expose.Net.Client.Routing.Rules;

namespace CyroRex.Expose.Net.Client.Routing;

public class ExposeRouterOptions
{
    public ExposeRouterRules Rules { get; set; } = new();

    public RouteAction DefaultRouteAction { get; set; }
}
