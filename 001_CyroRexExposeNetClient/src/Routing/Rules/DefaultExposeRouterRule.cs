/*
 * Rule whose filter and rewriter are the Default types, exposing them with those types and adding
 * value equality. Two rules are equal when their names match ordinally and their filters and
 * rewriters compare equal through those types' Equals methods.
 */
using CommunityToolkit.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net.Client.Routing.Rules;

public class DefaultExposeRouterRule : ExposeRouterRule, IEquatable<DefaultExposeRouterRule>
{
    public DefaultExposeRouterRule()
    {
    }

    public DefaultExposeRouterRule(DefaultExposeRouterRequestFilter filter, DefaultExposeRouterRequestRewriter rewriter, RouteAction? action, string? name = null)
        : base(filter, rewriter, action, name)
    {
    }


    /// <summary>
    /// Hides the base property with a narrower type. The init accessor stores into the base, so the
    /// base and derived views share one value.
    /// </summary>
    public new DefaultExposeRouterRequestFilter Filter
    {
        get => (DefaultExposeRouterRequestFilter)base.Filter;
        [param: AllowNull]
        init => base.Filter = value;
    }

    public new DefaultExposeRouterRequestRewriter Rewriter
    {
        get => (DefaultExposeRouterRequestRewriter)base.Rewriter;
        init => base.Rewriter = value;
    }


    public override int GetHashCode()
    {
        // Action is not hashed, which matches Equals, since Equals ignores it too.
        HashCode hash = default;

        hash.Add(Name, ExposeRouterRule.NameEqualityComparer);
        hash.Add(Filter);
        hash.Add(Rewriter);

        return hash.ToHashCode();
    }

    public override bool Equals(object? obj) => Equals(obj as DefaultExposeRouterRule);
    public bool Equals(DefaultExposeRouterRule? other) => Equals(this, other);

    public static bool Equals(DefaultExposeRouterRule? left, DefaultExposeRouterRule? right)
    {
        // The same reference, including both null, is equal, and exactly one null is not.
        if (ReferenceEquals(left, right))
        {
            return true;
        }

        if (left is null || right is null)
        {
            return false;
        }

        return
            ExposeRouterRule.NameEqualityComparer.Equals(left.Name, right.Name)
            && DefaultExposeRouterRequestFilter.Equals(left.Filter, right.Filter)
            && DefaultExposeRouterRequestRewriter.Equals(left.Rewriter, right.Rewriter);
    }
}
