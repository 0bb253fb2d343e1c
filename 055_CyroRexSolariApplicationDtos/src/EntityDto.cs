/*
 * Root of the DTO hierarchy that holds a single Id. The Id can be copied from another DTO or from
 * a domain Entity, and the entity interfaces expose it as a one-element key array.
 */
namespace CyroRex.Solari.Application.Dtos;

using CommunityToolkit.Diagnostics;
using CyroRex.Solari.Domain.Entities;

public abstract class EntityDto<TKey> : IEntity<TKey>, IHasSettableId<TKey>
{
    protected EntityDto()
    {
        Id = default!;
    }

    protected EntityDto(EntityDto<TKey> entity)
    {
        // Guard.IsNotNull throws ArgumentNullException for a null source, and derived copy
        // constructors depend on this check running before their own bodies.
        Guard.IsNotNull(entity, nameof(entity));

        Id = entity.Id;
    }

    protected EntityDto(Entity<TKey> entity)
    {
        Guard.IsNotNull(entity, nameof(entity));

        Id = entity.Id;
    }

    public TKey Id { get; set; } = default!;
    void IHasSettableId<TKey>.SetId(TKey id) => Id = id;
    object[] IEntity.GetKeys() => new object[] { Id };
    object? IHasId.Id => Id;
}
