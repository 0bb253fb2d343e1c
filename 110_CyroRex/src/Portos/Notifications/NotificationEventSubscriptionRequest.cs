/*
 * Represents a subscription to one named event and decides matches purely by that name. Matching
 * another request, equality and hashing all use an ordinal, case-sensitive comparison of
 * EventName. Matching a notification is left to the base class. The sealed overrides keep
 * subclasses from changing either matching rule.
 */
using System;

namespace CyroRex.Portos.Notifications
{
    public class NotificationEventSubscriptionRequest : NotificationEventSubscriptionRequestBase, IEquatable<NotificationEventSubscriptionRequest>
    {
        public NotificationEventSubscriptionRequest(string eventName) : base(eventName)
        {
        }

        public sealed override bool Matches(Notification notification)
        {
            return base.Matches(notification);
        }

        /// <summary>
        /// Requests match only on exact ordinal name equality, so "Created" does not match
        /// "created". A null request throws instead of returning false.
        /// </summary>
        public sealed override bool Matches(CyroRex.Portos.Core.Interfaces.NotificationRequestBase request)
        {
            if(request is null) throw new ArgumentNullException(nameof(request));

            return string.Equals(request.EventName, EventName, StringComparison.Ordinal);
        }

        public override bool Equals(object obj) => Equals(obj as NotificationEventSubscriptionRequest);

        /// <summary>
        /// A base-typed argument of another subclass casts to null here, so it compares unequal.
        /// </summary>
        public override bool Equals(NotificationEventSubscriptionRequestBase other) => Equals(other as NotificationEventSubscriptionRequest);

        public bool Equals(NotificationEventSubscriptionRequest other) => Equals(this, other);

        public static bool Equals(NotificationEventSubscriptionRequest first, NotificationEventSubscriptionRequest second)
        {
            if(ReferenceEquals(first, second)) return true;
            if(first is null || second is null) return false;

            return string.Equals(first.EventName, second.EventName, StringComparison.Ordinal);
        }

        public static bool operator ==(NotificationEventSubscriptionRequest first, NotificationEventSubscriptionRequest second) => Equals(first, second);

        public static bool operator !=(NotificationEventSubscriptionRequest first, NotificationEventSubscriptionRequest second) => !(first == second);

        /// <summary>
        /// Hashes EventName alone, so it stays consistent with the name-only Equals above.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(EventName);
    }
}
