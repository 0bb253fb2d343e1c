/*
 * Holds one end of an interval: a non-null value paired with whether that end is inclusive or
 * exclusive. It provides value equality over both parts and a formatter that Interval uses to
 * print the end on its left or right side.
 */
using System;

namespace CyroRex.Math
{
    public struct IntervalValue<T>
        : IEquatable<IntervalValue<T>>
        where T : IComparable<T>, IEquatable<T>
    {
        public IntervalValue(T value, IntervalValueType type)
        {
            // Rejecting null lets Interval call methods on Value without checking; for value-type
            // T this test never fires.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            this.Value = value;
            this.Type = type;
        }

        public T Value { get; }

        public IntervalValueType Type { get; }

        public bool Equals(IntervalValue<T> other)
        {
            return this.Value.Equals(other.Value) && this.Type == other.Type;
        }

        public override bool Equals(object? obj)
        {
            if (obj is IntervalValue<T> other)
            {
                return this.Equals(other);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(this.Value, this.Type);
        }
        /// <summary>
        /// Puts the text from the type before the value for a lower end and after it for an upper
        /// end; any other position throws.
        /// </summary>
        internal string ToString(IntervalNotationPosition position)
        {
            var result = this.Type.ToString(position);

            switch (position)
            {
                case IntervalNotationPosition.Left:
                    return $"{result}{Value}";
                case IntervalNotationPosition.Right:
                    return $"{Value}{result}";
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
