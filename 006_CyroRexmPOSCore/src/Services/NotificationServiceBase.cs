/*
 * Gives derived services two outlets for reporting changes: an in-process event aggregator, on
 * which it publishes ResourceChangedEvent values, and a notification service that it only stores
 * for subclasses to use. The Created, Updated and Deleted helpers each fix the action and funnel
 * into the RaiseResourceChangedEvent overloads. The user-aware chain goes from principal to its
 * identity to a UserInfoIdentity, and ends in a single Publish call. Both dependencies are
 * required at construction, so subclasses can use them without null checks.
 */
using System;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Common.Extensions;

namespace CyroRex.mPOS.Core.Services
{
	public abstract class NotificationServiceBase : ServiceBase
	{
		public NotificationServiceBase(IEventAggregator eventAggregator, INotificationService notificationService)
		{
			EventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
			NotificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
		}

		protected IEventAggregator EventAggregator { get; }

		protected INotificationService NotificationService { get; }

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
		/// Publishes an event with no user information. The user-aware overloads end at the
		/// UserInfoIdentity overload instead.
		/// </summary>
		protected void RaiseResourceChangedEvent<TResource>(ResourceChangeAction action, TResource resource)
		{
			EventAggregator.Publish(new ResourceChangedEvent<TResource>(action, resource));
		}

		protected void RaiseResourceChangedEvent<TResource>(PortosPrincipal user, ResourceChangeAction action, TResource resource)
		{
			RaiseResourceChangedEvent(user.GetIdentity(), action, resource);
		}

		protected void RaiseResourceChangedEvent<TResource>(IPortosIdentity userIdentity, ResourceChangeAction action, TResource resource)
		{
			// IfNotNull applies UserInfoIdentity.Create to the identity, so the conversion is
			// skipped for a null identity, and whatever IfNotNull yields in that case is passed
			// on.
			UserInfoIdentity user = userIdentity.IfNotNull(UserInfoIdentity.Create);

			RaiseResourceChangedEvent(user, action, resource);
		}

		protected void RaiseResourceChangedEvent<TResource>(UserInfoIdentity user, ResourceChangeAction action, TResource resource)
		{
			EventAggregator.Publish(new ResourceChangedEvent<TResource>(action, resource, user));
		}
	}
}
