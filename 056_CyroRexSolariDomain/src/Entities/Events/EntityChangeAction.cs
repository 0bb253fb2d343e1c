/*
 * Enumerates the three entity change kinds: created, updated and deleted.
 */
namespace CyroRex.Solari.Domain.Entities.Events
{
    public enum EntityChangeAction
    {
        Created,
        Updated,
        Deleted
    }
}
