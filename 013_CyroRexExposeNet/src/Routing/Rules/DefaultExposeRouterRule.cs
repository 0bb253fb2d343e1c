/*
 * Rule narrowed to DefaultExposeRouterRequestFilter and DefaultExposeRouterRequestRewriter, with
 * value equality over name, filter and rewriter. Action is not compared, so an Allow and a Deny
 * rule sharing those three are equal and count as duplicates in ExposeRouterRules.Contains.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net.Routing.Rules;

public class DefaultExposeRouterRule : ExposeRouterRule, IEquatable<DefaultExposeRouterRule>
{
    public DefaultExposeRouterRule() : base()
    {
    }

    public DefaultExposeRouterRule(
        DefaultExposeRouterRequestFilter filter,
        DefaultExposeRouterRequestRewriter rewriter,
        RouteAction? action,
        string? name = default) :
    base(filter, rewriter, action, name)
    {
    }

    /// <summary>
    /// Hides the base property to expose the concrete filter type; the init passes through to the
    /// base setter.
    /// </summary>
    public new DefaultExposeRouterRequestFilter Filter
    {
        get
        {
            // Casts whatever the base returns; a filter of another type there makes this throw
            // InvalidCastException.
            return (DefaultExposeRouterRequestFilter)base.Filter;
        }

        [param: AllowNull]
        init
        {
            base.Filter = value;
        }
    }

    public new DefaultExposeRouterRequestRewriter Rewriter
    {
        get
        {
            return (DefaultExposeRouterRequestRewriter)base.Rewriter;
        }

        init
        {
            base.Rewriter = value;
        }
    }

    /// <summary>
    /// Hashes the same three parts Equals compares, with the name under the same ordinal comparer,
    /// so equal rules hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        var hashCode = new HashCode();

        hashCode.Add(Name, ExposeRouterRule.NameEqualityComparer);
        hashCode.Add(Filter);
        hashCode.Add(Rewriter);

        return hashCode.ToHashCode();
    }

    public override bool Equals(object? obj)
    {
        // A non-rule object becomes null through "as" and compares unequal.
        return Equals(obj as DefaultExposeRouterRule);
    }

    public bool Equals(DefaultExposeRouterRule? other)
    {
        return Equals(this, other);
    }

    /// <summary>
    /// The same instance, or two nulls, are equal; a single null is not.
    /// </summary>
    public static bool Equals(DefaultExposeRouterRule? left, DefaultExposeRouterRule? right)
    {
        if (ReferenceEquals(left, right))
        {
            return true;
        }

        if (left is null || right is null)
        {
            return false;
        }

        // Name comparison is ordinal and case-sensitive.
        return ExposeRouterRule.NameEqualityComparer.Equals(left.Name, right.Name) &&
               DefaultExposeRouterRequestFilter.Equals(left.Filter, right.Filter) &&
               DefaultExposeRouterRequestRewriter.Equals(left.Rewriter, right.Rewriter);
    }
}
