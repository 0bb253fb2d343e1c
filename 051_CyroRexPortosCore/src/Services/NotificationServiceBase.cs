/*
 * Lets services announce that a stored resource was created, updated or deleted, by publishing a
 * ResourceChangedEvent on the injected event aggregator. The Created, Updated and Deleted helpers
 * only fix the action and forward the call. The overloads that take a user narrow the principal to
 * its identity, then to a UserInfoIdentity, before the last overload publishes. The notification
 * service is held here for derived classes and is not used by this class itself.
 */
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Common.Extensions;

namespace CyroRex.Portos.Core.Services
{
    public abstract class NotificationServiceBase : ServiceBase
    {
        /// <summary>
        /// Both dependencies are required. A null for either one fails construction with
        /// ArgumentNullException, so derived classes can use the two properties without null
        /// checks.
        /// </summary>
        public NotificationServiceBase(IEventAggregator eventAggregator, Interfaces.INotificationService notificationService)
        {
            EventAggregator = eventAggregator ?? throw new System.ArgumentNullException(nameof(eventAggregator));
            NotificationService = notificationService ?? throw new System.ArgumentNullException(nameof(notificationService));
        }

        protected IEventAggregator EventAggregator { get; }

        protected Interfaces.INotificationService NotificationService { get; }

        protected void RaiseResourceCreatedEvent<TResource>(TResource resource)
        {
            RaiseResourceChangedEvent(ResourceChangeAction.Created, resource);
        }

        protected void RaiseResourceUpdatedEvent<TResource>(TResource resource)
        {
            RaiseResourceChangedEvent(ResourceChangeAction.Updated, resource);
        }

        protected void RaiseResourceDeletedEvent<TResource>(TResource resource)
        {
            RaiseResourceChangedEvent(ResourceChangeAction.Deleted, resource);
        }

        protected void RaiseResourceCreatedEvent<TResource>(PortosPrincipal user, TResource resource)
        {
            RaiseResourceChangedEvent(user, ResourceChangeAction.Created, resource);
        }

        protected void RaiseResourceUpdatedEvent<TResource>(PortosPrincipal user, TResource resource)
        {
            RaiseResourceChangedEvent(user, ResourceChangeAction.Updated, resource);
        }

        protected void RaiseResourceDeletedEvent<TResource>(PortosPrincipal user, TResource resource)
        {
            RaiseResourceChangedEvent(user, ResourceChangeAction.Deleted, resource);
        }

        /// <summary>
        /// Publishes without user information. TResource comes from the caller's static type, so
        /// passing an OrderEndpoint publishes a ResourceChangedEvent&lt;OrderEndpoint&gt;, whatever
        /// the object's runtime type is.
        /// </summary>
        protected void RaiseResourceChangedEvent<TResource>(ResourceChangeAction action, TResource resource)
        {
            EventAggregator.Publish(new ResourceChangedEvent<TResource>(action, resource));
        }

        protected void RaiseResourceChangedEvent<TResource>(PortosPrincipal user, ResourceChangeAction action, TResource resource)
        {
            // The cast reaches GetIdentity through the IPortosPrincipal interface. The identity
            // then flows to the overload below, which attaches it to the event.
            RaiseResourceChangedEvent(((IPortosPrincipal)user).GetIdentity(), action, resource);
        }

        protected void RaiseResourceChangedEvent<TResource>(IPortosIdentity userIdentity, ResourceChangeAction action, TResource resource)
        {
            // UserInfoIdentity.Create is applied through IfNotNull rather than being called
            // directly on the identity.
            var userInfo = userIdentity.IfNotNull(UserInfoIdentity.Create);
            RaiseResourceChangedEvent(userInfo, action, resource);
        }

        protected void RaiseResourceChangedEvent<TResource>(UserInfoIdentity user, ResourceChangeAction action, TResource resource)
        {
            EventAggregator.Publish(new ResourceChangedEvent<TResource>(action, resource, user));
        }
    }
}
