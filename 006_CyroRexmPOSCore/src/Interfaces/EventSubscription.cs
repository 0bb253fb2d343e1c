/*
 * Represents a subscription identified only by its event name, with value equality, so two
 * instances for the same name compare and hash alike, for example as set members or dictionary
 * keys. The constructor rejects null or empty names, so EventName is set on every instance.
 */
using System;

namespace CyroRex.mPOS.Core.Interfaces
{
    public sealed class EventSubscription : IEquatable<EventSubscription>
    {
        public string EventName { get; }

        public EventSubscription(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
                throw new ArgumentException("Event name can not be empty.", nameof(eventName));

            this.EventName = eventName;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as EventSubscription);
        }

        public bool Equals(EventSubscription other)
        {
            // Same reference, including the same instance passed twice, short-circuits to true; a
            // null or non-EventSubscription argument (via the object overload) ends up false.
            if (ReferenceEquals(this, other))
                return true;

            return other != null && this.EventName == other.EventName;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                const int fnvPrime = 0x01000193;
                const int fnvOffsetBias = unchecked((int)0x811C9DC5);
                // Multiplication binds before ^, which binds before ??, so the ?? 0 applies to the
                // whole XOR result; equal names give equal hashes, matching the ordinal name
                // comparison in Equals.
                return fnvOffsetBias * fnvPrime ^ this.EventName?.GetHashCode() ?? 0;
            }
        }

        public static bool operator ==(EventSubscription item1, EventSubscription item2)
        {
            if (ReferenceEquals(item1, item2))
                return true;

            // Both-null was already caught by ReferenceEquals above, so here exactly one side is
            // null and they differ.
            if (item1 is null || item2 is null)
                return false;

            return item1.Equals(item2);
        }

        public static bool operator !=(EventSubscription item1, EventSubscription item2)
        {
            return !(item1 == item2);
        }
    }
}
