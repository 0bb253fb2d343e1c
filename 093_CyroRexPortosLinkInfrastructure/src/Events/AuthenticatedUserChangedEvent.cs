/*
 * Prism event type whose payload passed to subscribers is a UserProfileContext.
 */
using CyroRex.mPOS.Core.Models;
using Prism.Events;

namespace CyroRex.Portos.Link.Infrastructure.Events
{
    public class AuthenticatedUserChangedEvent : Event<UserProfileContext>
    {
    }
}
