/*
 * For aggregate roots, equality needs matching ids and concurrency stamps that are identical under
 * ordinal comparison. The stamp is also mixed into the hash, so roots that compare equal hash
 * alike.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Solari.Domain.Entities;

public abstract class AggregateRootEqualityComparer<TEntity, TKey> : 
    EntityEqualityComparer<TEntity, TKey>
    where TEntity : AggregateRoot<TKey>
{
    protected override bool AreEqual([DisallowNull] TEntity x, [DisallowNull] TEntity y) =>
        base.AreEqual(x, y)
        && StringComparer.Ordinal.Equals(x.ConcurrencyStamp, y.ConcurrencyStamp);

    protected override void GetHashCode(TEntity obj, ref HashCode builder)
    {
        base.GetHashCode(obj, ref builder);

        builder.Add(obj.ConcurrencyStamp, StringComparer.Ordinal);
    }
}
