/*
 * Extends the creation-audited comparer with the last-modification time and modifier id. Times are
 * compared after ToUniversalTime, and two nulls match. GetHashCode appends the same fields after
 * the base, so equality and hashing stay consistent.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Solari.Domain.Entities.Auditing
{
    public abstract class LastModificationAuditedEntityEqualityComparer<TEntity, TKey> : CreationAuditedEntityEqualityComparer<TEntity, TKey>
        where TEntity : LastModificationAuditedEntity<TKey>
    {
        protected override bool AreEqual([DisallowNull] TEntity x, [DisallowNull] TEntity y)
        {
            return base.AreEqual(x, y)
                   && x.LastModificationTime?.ToUniversalTime() == y.LastModificationTime?.ToUniversalTime()
                   && x.LastModifierId == y.LastModifierId;
        }

        protected override void GetHashCode(TEntity obj, ref HashCode builder)
        {
            base.GetHashCode(obj, ref builder);
            builder.Add(obj.LastModificationTime?.ToUniversalTime());
            builder.Add(obj.LastModifierId);
        }
    }
}
