/*
 * Exposes an entity's id as an untyped object.
 */
namespace CyroRex.Solari.Domain.Entities
{
    public interface IHasId
    {
        object Id { get; }
    }
}
