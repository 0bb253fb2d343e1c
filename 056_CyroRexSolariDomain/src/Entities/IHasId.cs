/*
 * Typed id interface whose non-generic Id defaults to the typed id, boxed.
 */
namespace CyroRex.Solari.Domain.Entities;

public interface IHasId<TKey> : IHasId
{
    new TKey Id {get;}

    object IHasId.Id => Id!;
}
