/*
 * Outcome of one rule: whether the request matched and which action, if any, the rule asks for.
 * The default value means not routed, with no action.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net.Client.Routing.Rules;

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
    /// action may be null, which leaves the choice to the router's default action.
    /// </summary>
    public static RouterRuleRouteResult Routed(RouteAction? action)
        => new(true, action);

    public override int GetHashCode()
        => HashCode.Combine(IsRouted, Action);

    public override bool Equals([NotNullWhen(true)] object? obj)
        => obj is RouterRuleRouteResult other && Equals(other);

    public bool Equals(RouterRuleRouteResult other)
        => Equals(this, other);

    /// <summary>
    /// Equal only when both the routed flag and the action match, so a null action differs from any
    /// set one.
    /// </summary>
    public static bool Equals(RouterRuleRouteResult left, RouterRuleRouteResult right)
        => left.IsRouted == right.IsRouted
        && left.Action == right.Action;
}
