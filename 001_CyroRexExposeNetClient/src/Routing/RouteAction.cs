/*
 * Two routing outcomes; Deny has value 0, so a default RouteAction is Deny.
 */
namespace CyroRex.Expose.Net.Routing;

public enum RouteAction
{
    Deny,
    Allow
}
