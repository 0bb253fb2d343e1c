/*
 * Holds one required event name as an immutable value with value equality: Equals, GetHashCode and
 * the == and != operators all compare only EventName, ordinally and case-sensitively.
 */
using System;

namespace CyroRex.Portos.Core.Interfaces
{
    public sealed class EventSubscription : IEquatable<EventSubscription>
    {
        public EventSubscription(string eventName)
        {
            // Null and empty names are both rejected, so every instance carries a non-empty
            // EventName.
            if (string.IsNullOrEmpty(eventName))
            {
                throw new ArgumentException($"'{nameof(eventName)}' cannot be null or empty.", nameof(eventName));
            }

            EventName = eventName;
        }

        // Public members

        public string EventName { get; }

        // Base members overrides

        public override bool Equals(object obj)
        {
            return Equals(obj as EventSubscription);
        }

        public bool Equals(EventSubscription other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // A null other or a different name yields false, so "Created" and "created" are
            // distinct subscriptions.
            return other != null
                && EventName == other.EventName;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(EventName);
        }

        // Operator overloads

        public static bool operator ==(EventSubscription item1, EventSubscription item2)
        {
            if (ReferenceEquals(item1, item2))
            {
                return true;
            }

            // Reached only when exactly one side is null, since two nulls were already caught by
            // ReferenceEquals above.
            if (item1 is null || item2 is null)
            {
                return false;
            }

            return item1.Equals(item2);
        }

        public static bool operator !=(EventSubscription item1, EventSubscription item2)
        {
            return !(item1 == item2);
        }
    }
}
