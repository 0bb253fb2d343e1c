/*
 * Base event that carries a changed entity and the kind of change; a null entity throws
 * ArgumentNullException.
 */
using System;

namespace CyroRex.Solari.Domain.Entities.Events;

public class EntityChanged<TEntity> 
    where TEntity : IEntity
{
    public EntityChanged(EntityChangeAction action, TEntity entity)
    {
        Action = action;
        Entity = entity ?? throw new ArgumentNullException(nameof(entity));
    }

    public EntityChangeAction Action { get; }

    public TEntity Entity { get; }
}
