/*
 * Extends base entity equality for full-audited aggregate roots so the creation, last-modification
 * and deletion audit fields must also match. The hash folds in the same six fields after the base,
 * so equal roots hash equally.
 */
using System;

namespace CyroRex.Solari.Domain.Entities.Auditing
{
    public abstract class FullAuditedAggregateRootEqualityComparer<TEntity, TKey> : EntityEqualityComparer<TEntity, TKey>
        where TEntity : FullAuditedAggregateRoot<TKey>
    {
        protected override bool AreEqual(TEntity x, TEntity y)
        {
            // Timestamps go through ToUniversalTime first, so a Local and a Utc value for the same
            // instant match. For the nullable times two nulls compare equal, but null against a
            // value does not.
            return base.AreEqual(x, y)
                   && x.CreationTime.ToUniversalTime() == y.CreationTime.ToUniversalTime()
                   && x.CreatorId == y.CreatorId
                   && x.LastModificationTime?.ToUniversalTime() == y.LastModificationTime?.ToUniversalTime()
                   && x.LastModifierId == y.LastModifierId
                   && x.DeletionTime?.ToUniversalTime() == y.DeletionTime?.ToUniversalTime()
                   && x.DeleterId == y.DeleterId;
        }

        protected override void GetHashCode(TEntity obj, ref HashCode builder)
        {
            base.GetHashCode(obj, ref builder);
            builder.Add(obj.CreationTime.ToUniversalTime());
            builder.Add(obj.CreatorId);
            builder.Add(obj.LastModificationTime?.ToUniversalTime());
            builder.Add(obj.LastModifierId);
            builder.Add(obj.DeletionTime?.ToUniversalTime());
            builder.Add(obj.DeleterId);
        }
    }
}
