/*
 * Base for keyed entities that keeps the id in a backing field filled by one of four constructors.
 * The id is public to read and settable by subclasses and through IHasSettableId. The non-generic
 * IEntity and IHasId views return the id boxed, as a one-element key array or as an object.
 */
using CommunityToolkit.Diagnostics;
using CyroRex.Solari.Guids;
using CyroRex.Solari.Reflection.Helpers;

namespace CyroRex.Solari.Domain.Entities;

public abstract class Entity<TKey> : 
    IEntity<TKey>, IHasSettableId<TKey>
{
    private TKey _id;

    protected Entity()
    {
        _id = default!;
    }

    protected Entity(Entity<TKey> entity) 
    {
        Guard.IsNotNull(entity);

        _id = entity.Id;
    }

    protected Entity(IHasId<TKey> entity) 
    {
        Guard.IsNotNull(entity);

        _id = entity.Id;
    }

    protected Entity(TKey id)
    {
        _id = id;
    }

    public virtual TKey Id
    {
        get => _id;
        protected set => _id = value;
    }
    void IHasSettableId<TKey>.SetId(TKey value) => Id = value;

    object[] IEntity.GetKeys() => new object[] { Id! };

    object IHasId.Id => Id!;
}
