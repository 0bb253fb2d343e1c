/*
 * Adds last-modifier and last-modification-time audit fields on top of the creation-audited
 * entity. Both are read-only from outside and change only through the explicit interface setters
 * or the copy constructor.
 */
using System;
using CyroRex.Solari.Auditing;

namespace CyroRex.Solari.Domain.Entities.Auditing
{
    public abstract class LastModificationAuditedEntity<TKey> : CreationAuditedEntity<TKey>, ILastModificationAudited
    {
        protected LastModificationAuditedEntity()
        {
        }

        protected LastModificationAuditedEntity(TKey id)
            : base(id)
        {
        }

        protected LastModificationAuditedEntity(IHasId<TKey> entity)
            : base(entity)
        {
        }

        /// <summary>
        /// Copies both modification fields from the source after the base runs; the id and IHasId
        /// overloads leave them null.
        /// </summary>
        protected LastModificationAuditedEntity(LastModificationAuditedEntity<TKey> entity)
            : base(entity)
        {
            LastModifierId = entity.LastModifierId;
            LastModificationTime = entity.LastModificationTime;
        }

        public Guid? LastModifierId { get; private set; }
        public DateTime? LastModificationTime { get; private set; }


        void IHasSettableLastModificationTime.SetLastModificationTime(DateTime? lastModificationTime) => LastModificationTime = lastModificationTime;
        void ILastModificationAudited.SetLastModifierId(Guid? lastModifierId) => LastModifierId = lastModifierId;
    }
}
