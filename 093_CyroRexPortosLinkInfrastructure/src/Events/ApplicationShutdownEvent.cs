/*
 * Prism event type with no payload; subscribers learn only that it was published.
 */
using Prism.Events;

namespace CyroRex.Portos.Link.Infrastructure.Events
{
    public class ApplicationShutdownEvent : Event
    {
    }
}
