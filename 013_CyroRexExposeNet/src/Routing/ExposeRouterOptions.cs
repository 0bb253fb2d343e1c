namespace CyroRex.Expose.Net.Routing;

/// <summary>
/// Settings the router starts from: the fallback action and the initial rule list, empty unless
/// set.
/// </summary>
public class ExposeRouterOptions
{
    public RouteAction DefaultRouteAction { get; set; }
    public ExposeRouterRules Rules { get; set; } = new ExposeRouterRules();
}
