/*
 * Marks a target with a notification event name; a null or empty name throws ArgumentNullException
 * when the attribute is constructed.
 */
using System;

namespace CyroRex.Portos.Core.Attributes
{
    public class NotificationEventAttribute : Attribute
    {
        public NotificationEventAttribute(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
                throw new ArgumentNullException(nameof(eventName));

            EventName = eventName;
        }

        public string EventName { get; }
    }
}
