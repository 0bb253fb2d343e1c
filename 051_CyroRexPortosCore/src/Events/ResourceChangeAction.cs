/*
 * Kinds of resource change, numbered from one, so a default of zero matches no member.
 */
namespace CyroRex.Portos.Core.Events
{
    public enum ResourceChangeAction
    {
        Created = 1,
        Updated = 2,
        Deleted = 3
    }
}
