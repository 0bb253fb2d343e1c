/*
 * Change event for a deleted entity, with its action fixed to Deleted.
 */
namespace CyroRex.Solari.Domain.Entities.Events;

public class EntityDeleted<TEntity> : EntityChanged<TEntity> where TEntity : IEntity
{
    public EntityDeleted(TEntity entity)
        : base(EntityChangeAction.Deleted, entity)
    {
    }
}
