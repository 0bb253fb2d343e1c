/*
 * Extends the last-modification comparer so full-audited entities must also match on deletion time
 * (compared in UTC) and deleter id. The hash appends the same two fields after the base's, keeping
 * equal entities' hashes equal.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Solari.Domain.Entities.Auditing
{
    public abstract class FullAuditedEntityEqualityComparer<TEntity, TKey> : LastModificationAuditedEntityEqualityComparer<TEntity, TKey>
        where TEntity : FullAuditedEntity<TKey>
    {
        protected override bool AreEqual([DisallowNull] TEntity x, [DisallowNull] TEntity y)
        {
            return base.AreEqual(x, y)
                   && x.DeletionTime?.ToUniversalTime() == y.DeletionTime?.ToUniversalTime()
                   && x.DeleterId == y.DeleterId;
        }

        protected override void GetHashCode(TEntity obj, ref HashCode builder)
        {
            base.GetHashCode(obj, ref builder);
            builder.Add(obj.DeletionTime?.ToUniversalTime());
            builder.Add(obj.DeleterId);
        }
    }
}
