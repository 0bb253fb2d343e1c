/*
 * Lets callers assign an entity's id of type TKey.
 */
namespace CyroRex.Solari.Domain.Entities
{
    public interface IHasSettableId<TKey>
    {
        void SetId(TKey id);
    }
}
