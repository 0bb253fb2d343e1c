/*
 * Adds deleter and deletion-time audit fields on top of the last-modification audited entity.
 * Their setters are private, so outside code changes them only through the explicit interface
 * methods below or the copy constructor.
 */
using System;
using CyroRex.Solari.Auditing;

namespace CyroRex.Solari.Domain.Entities.Auditing
{
    public abstract class FullAuditedEntity<TKey> : LastModificationAuditedEntity<TKey>, IDeletionAudited
    {
        protected FullAuditedEntity()
        {
        }

        protected FullAuditedEntity(TKey id)
            : base(id)
        {
        }

        protected FullAuditedEntity(IHasId<TKey> entity)
            : base(entity)
        {
        }

        /// <summary>
        /// The base constructor chain copies its own fields first, then both deletion fields are
        /// copied from the source.
        /// </summary>
        protected FullAuditedEntity(FullAuditedEntity<TKey> entity)
            : base(entity)
        {
            DeleterId = entity.DeleterId;
            DeletionTime = entity.DeletionTime;
        }

        public Guid? DeleterId { get; private set; }
        public DateTime? DeletionTime { get; private set; }
        void IHasSettableDeletionTime.SetDeletionTime(DateTime? deletionTime) => DeletionTime = deletionTime;
        void IDeletionAudited.SetDeleterId(Guid? deleterId) => DeleterId = deleterId;
    }
}
