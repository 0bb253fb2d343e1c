/*
 * Base for subscription requests keyed by a non-empty event name. Matching a notification compares
 * event names ordinally. Matching a request and equality are left to subclasses, which can use
 * RequireEventName to check a name against the one they expect.
 */
using CyroRex.Portos.Core.Interfaces;
using System;

namespace CyroRex.Portos.Notifications
{

    public abstract class NotificationEventSubscriptionRequestBase : IEquatable<NotificationEventSubscriptionRequestBase>
    {
        public NotificationEventSubscriptionRequestBase(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                throw new ArgumentException("Event name can not be empty.", nameof(eventName));
            }

            this.EventName = eventName;
        }

        public string EventName { get; }

        public virtual bool Matches(Notification notification)
        {
            if (notification is null)
            {
                throw new ArgumentNullException(nameof(notification));
            }

            // Ordinal comparison is case-sensitive, so names differing only in letter case do not
            // match.
            return string.Equals(notification.EventName, this.EventName, StringComparison.Ordinal);
        }
        public abstract bool Matches(NotificationRequestBase request);

        public abstract bool Equals(NotificationEventSubscriptionRequestBase request);

        /// <summary>
        /// Throws ArgumentException, naming actualEventName, when the two names differ. Two nulls
        /// count as equal.
        /// </summary>
        protected internal static void RequireEventName(string expectedEventName, string actualEventName)
        {
            if (!string.Equals(expectedEventName, actualEventName, StringComparison.Ordinal))
            {
                throw new ArgumentException("Expecting event name `" + expectedEventName + "` but got `" + actualEventName + "`.", nameof(actualEventName));
            }
        }
    }
}
