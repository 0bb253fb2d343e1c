/*
 * Single-key entities get a default key array that holds just the boxed id.
 */
namespace CyroRex.Solari.Domain.Entities;

public interface IEntity<TKey> : IEntity, IHasId<TKey>
{
    object[] IEntity.GetKeys() => new object[] { Id! };
}
