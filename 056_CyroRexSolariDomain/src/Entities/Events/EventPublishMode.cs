/*
 * Two publish modes for entity events: Immediate and OnCommit.
 */
namespace CyroRex.Solari.Domain.Entities.Events
{
    public enum EventPublishMode
    {
        Immediate,
        OnCommit
    }

}
