/*
 * Prism event type that carries a single bool payload to its subscribers.
 */
using Prism.Events;

namespace CyroRex.Portos.Link.Infrastructure.Events
{
    public class OnIsUserAuthorizedChangedEvent : Event<bool>
    {
    }
}
