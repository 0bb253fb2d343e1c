/*
 * Tracks changes between a new and an original aggregate root. Both constructors pass their
 * arguments to the base delta, then derive a string sub-delta for the root's ConcurrencyStamp,
 * using a property selector expression built at runtime.
 */
using System.Collections.Immutable;
using System.Linq.Expressions;
using CommunityToolkit.Diagnostics;
using CyroRex.Diff;

namespace CyroRex.Solari.Domain.Entities;

/// <summary>
/// Represents changes to two <see cref="AggregateRoot{TKey}"/>s.
/// </summary>
public abstract class AggregateRootDelta<T, TKey> : ObjectDelta<T>
    where T : AggregateRoot<TKey>
{
    protected AggregateRootDelta(DeltaValue<T> newValue, DeltaValue<T> originalValue,
        IEqualityComparer<T>? equalityComparer = default)
        : base(newValue, originalValue, equalityComparer)
    {
        // Ordinal comparison means two stamps that differ only in letter case still count as a
        // change.
        ConcurrencyStamp = For(ConcurrencyStampSelector(), StringComparer.Ordinal);
    }

    protected AggregateRootDelta(DeltaState status, DeltaValue<T> newValue, DeltaValue<T> originalValue)
        : base(status, newValue, originalValue)
    {
        ConcurrencyStamp = For(ConcurrencyStampSelector(), StringComparer.Ordinal);
    }

    /// <summary>
    /// Builds the lambda i =&gt; i.ConcurrencyStamp from the getter's MethodInfo, looked up on
    /// AggregateRoot&lt;TKey&gt;, so the same accessor serves every derived T.
    /// </summary>
    private static Expression<Func<T, string?>> ConcurrencyStampSelector()
    {
        var param = Expression.Parameter(typeof(T), "i");
        return Expression.Lambda<Func<T, string?>>(
            Expression.Property(param, typeof(AggregateRoot<TKey>).GetMethod("get_ConcurrencyStamp", Type.EmptyTypes)!),
            param);
    }

    public Delta<string?> ConcurrencyStamp { get; }
}
