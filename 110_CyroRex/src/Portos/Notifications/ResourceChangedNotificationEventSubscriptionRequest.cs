using CyroRex.Portos.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Notifications
{
    /// <summary>
    /// Subscription to the "portos.resources.changed" event for the listed resources and actions.
    /// </summary>
    public sealed class ResourceChangedNotificationEventSubscriptionRequest : NotificationEventSubscriptionRequestBase, IEquatable<ResourceChangedNotificationEventSubscriptionRequest>
    {
        public const string ResourcesChangedEventName = "portos.resources.changed";

        public ResourceChangedNotificationEventSubscriptionRequest(IEnumerable<ResourceChangedNotificationEventSubscriptionRequestResource> resources)
            : this(ResourcesChangedEventName, resources)
        {
        }

        public ResourceChangedNotificationEventSubscriptionRequest(string eventName, IEnumerable<ResourceChangedNotificationEventSubscriptionRequestResource> resources)
            : base(eventName)
        {
            RequireEventName(ResourcesChangedEventName, eventName);

            // Copied, so later changes to the caller's collection do not reach the request.
            this.Resources = (resources ?? throw new ArgumentNullException(nameof(resources))).Distinct().ToArray();
        }

        /// <summary>
        /// Holds no duplicates, because equal resources are merged when the request is built.
        /// </summary>
        public IReadOnlyCollection<ResourceChangedNotificationEventSubscriptionRequestResource> Resources { get; }

        public override bool Matches(NotificationRequestBase request)
        {
            if (request is null) throw new ArgumentNullException(nameof(request));

            // A request with another event name, another type or no payload never matches.
            if (!string.Equals(request.EventName, this.EventName, StringComparison.Ordinal)
                || !(request is ResourceChangedNotificationRequest resourceRequest)
                || resourceRequest.Payload == null)
            {
                return false;
            }

            var payload = resourceRequest.Payload;
            // Matches when any resource accepts both the name and the action. The action is passed
            // as its integer value.
            return this.Resources.Any(i => i.Matches(payload.ResourceName, (int)payload.ResourceAction));
        }

        public override bool Equals(object obj) => this.Equals(obj as ResourceChangedNotificationEventSubscriptionRequest);

        public override bool Equals(NotificationEventSubscriptionRequestBase other) => this.Equals(other as ResourceChangedNotificationEventSubscriptionRequest);

        public bool Equals(ResourceChangedNotificationEventSubscriptionRequest other)
        {
            // Resources are distinct, so equal counts plus no missing item mean the same set.
            // Order does not matter.
            return other is not null
                && string.Equals(this.EventName, other.EventName, StringComparison.Ordinal)
                && this.Resources.Count == other.Resources.Count
                && !this.Resources.Except(other.Resources).Any();
        }

        /// <summary>
        /// Only the name and count are hashed, which stays consistent with the order-insensitive
        /// equality.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(this.EventName, this.Resources.Count);
    }
}
