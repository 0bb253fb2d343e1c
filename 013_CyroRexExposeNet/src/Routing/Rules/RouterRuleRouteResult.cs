/*
 * Outcome of a single rule: whether it matched, and the action it carries. The default value means
 * not routed, with a null action. Equality and hashing use both fields.
 */
using System.Diagnostics;

namespace CyroRex.Expose.Net.Routing.Rules;

[DebuggerDisplay("Routed: {IsRouted}, Action: {Action}")]
public readonly struct RouterRuleRouteResult : IEquatable<RouterRuleRouteResult>
{
    public RouterRuleRouteResult(bool routed, RouteAction? action)
    {
        IsRouted = routed;
        Action = action;
    }

    public bool IsRouted { get; }
    public RouteAction? Action { get; }

    /// <summary>
    /// Builds a matched result; the action may be null when the rule defines none.
    /// </summary>
    public static RouterRuleRouteResult Routed(RouteAction? action)
    {
        return new RouterRuleRouteResult(true, action);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(IsRouted, Action);
    }

    public override bool Equals(object? obj)
    {
        if (obj is RouterRuleRouteResult right)
        {
            return this.Equals(right);
        }
        return false;
    }

    public bool Equals(RouterRuleRouteResult other)
    {
        return Equals(this, other);
    }

    /// <summary>
    /// Two results are equal only when both IsRouted and Action agree, including two null actions.
    /// </summary>
    public static bool Equals(RouterRuleRouteResult left, RouterRuleRouteResult right)
    {
        return left.IsRouted == right.IsRouted &&
               left.Action == right.Action;
    }
}
