/*
 * Base for entities that record who created them and when. Both values have private setters. They
 * change only through the explicit ICreationAudited and IHasSettableCreationTime methods, or are
 * copied by the copy constructor. The IHasId constructor copies the id alone.
 */
using System;
using CyroRex.Solari.Auditing;

namespace CyroRex.Solari.Domain.Entities.Auditing;

public abstract class CreationAuditedEntity<TKey> : 
    Entity<TKey>, ICreationAudited, IHasSettableCreationTime
{
    protected CreationAuditedEntity()
    {
    }

    protected CreationAuditedEntity(TKey id)
        : base(id)
    {
    }

    protected CreationAuditedEntity(IHasId<TKey> entity) 
        : base(entity)
    {
    }

    protected CreationAuditedEntity(CreationAuditedEntity<TKey> entity)
        : base(entity)
    {
        CreatorId = entity.CreatorId;
        CreationTime = entity.CreationTime;
    }

    public Guid? CreatorId {get; private set;}

    public DateTime CreationTime { get; private set; }

    void ICreationAudited.SetCreatorId(Guid? creatorId) => CreatorId = creatorId;

    void IHasSettableCreationTime.SetCreationTime(DateTime creationTime) => CreationTime = creationTime;
}
