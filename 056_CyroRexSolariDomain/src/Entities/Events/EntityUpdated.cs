/*
 * Change event for an updated entity, with its action fixed to Updated.
 */
namespace CyroRex.Solari.Domain.Entities.Events;

public class EntityUpdated<TEntity> : EntityChanged<TEntity> where TEntity : IEntity
{
    public EntityUpdated(TEntity entity)
        : base(EntityChangeAction.Updated, entity)
    {
    }
}
