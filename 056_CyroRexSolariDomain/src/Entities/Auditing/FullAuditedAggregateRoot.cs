/*
 * Aggregate root that records creation, last modification and deletion, each as a time and a user
 * id. All six values have private setters and change only through the explicit audit interface
 * methods. The copy constructor copies all six, and the base copies the id and concurrency stamp.
 * Modification and deletion times are nullable, so null leaves that step unset, while creation
 * time is a plain DateTime.
 */
using System;
using CyroRex.Solari.Auditing;

namespace CyroRex.Solari.Domain.Entities.Auditing;

public abstract class FullAuditedAggregateRoot<TKey> : 
    AggregateRoot<TKey>, ICreationAudited, IHasSettableCreationTime, ILastModificationAudited, IHasSettableLastModificationTime, IDeletionAudited, IHasSettableDeletionTime
{
    /// <summary>
    /// Uses the base parameterless constructor, so the id is default(TKey) and a fresh concurrency
    /// stamp is generated.
    /// </summary>
    protected FullAuditedAggregateRoot()
    {
    }

    protected FullAuditedAggregateRoot(TKey id)
        : base(id)
    {
    }

    protected FullAuditedAggregateRoot(IHasId<TKey> entity)
        : base(entity)
    {
    }

    protected FullAuditedAggregateRoot(FullAuditedAggregateRoot<TKey> aggregateRoot)
        : base(aggregateRoot)
    {
        CreationTime = aggregateRoot.CreationTime;
        CreatorId = aggregateRoot.CreatorId;
        LastModificationTime = aggregateRoot.LastModificationTime;
        LastModifierId = aggregateRoot.LastModifierId;
        DeletionTime = aggregateRoot.DeletionTime;
        DeleterId = aggregateRoot.DeleterId;
    }

    /// <summary>
    /// Only this audit property is virtual, so a subclass can override how creation time is read.
    /// </summary>
    public virtual DateTime CreationTime { get; private set; }

    public Guid? CreatorId { get; private set; }

    public DateTime? LastModificationTime { get; private set; }

    public Guid? LastModifierId { get; private set; }

    public DateTime? DeletionTime { get; private set; }

    public Guid? DeleterId { get; private set; }

    void ICreationAudited.SetCreatorId(Guid? creatorId) => CreatorId = creatorId;

    void ILastModificationAudited.SetLastModifierId(Guid? lastModifierId) => LastModifierId = lastModifierId;

    void IDeletionAudited.SetDeleterId(Guid? deleterId) => DeleterId = deleterId;

    void IHasSettableCreationTime.SetCreationTime(DateTime creationTime) => CreationTime = creationTime;

    void IHasSettableLastModificationTime.SetLastModificationTime(DateTime? lastModificationTime) => LastModificationTime = lastModificationTime;

    void IHasSettableDeletionTime.SetDeletionTime(DateTime? deletionTime) => DeletionTime = deletionTime;
}
