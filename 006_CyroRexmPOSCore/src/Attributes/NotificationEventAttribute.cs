/*
 * Attribute carrying a required event name for tagging code elements.
 */
using System;

namespace CyroRex.mPOS.Core.Attributes
{
    public class NotificationEventAttribute : Attribute
    {
        public NotificationEventAttribute(string eventName)
        {
            // Null and empty names both throw ArgumentNullException.
            if (string.IsNullOrEmpty(eventName)) throw new ArgumentNullException(nameof(eventName));

            this.EventName = eventName;
        }

        public string EventName { get; }
    }
}
