/*
 * Change event for a created entity, with its action fixed to Created.
 */
namespace CyroRex.Solari.Domain.Entities.Events;

public class EntityCreated<TEntity> : EntityChanged<TEntity> where TEntity : IEntity
{
    public EntityCreated(TEntity entity)
        : base(EntityChangeAction.Created, entity)
    {
    }
}
