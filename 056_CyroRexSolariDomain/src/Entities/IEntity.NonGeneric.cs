/*
 * Exposes an entity's key values as an untyped object array.
 */
namespace CyroRex.Solari.Domain.Entities
{
    public interface IEntity
    {
        object[] GetKeys();
    }
}
