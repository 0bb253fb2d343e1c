/*
 * Closed range over any comparable type whose bounds only widen: construction rejects a start
 * after the end, and the Extend methods move From down or To up.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    using System;
    using System.Linq;

    internal abstract class Interval<T> where T : IComparable<T>
    {
        protected Interval(T from, T to)
        {
            if (from.CompareTo(to) > 0)
            {
                throw new ArgumentException("Invalid interval range specified");
            }

            From = from;
            To = to;
        }

        public T From { get; private set; }
        public T To { get; private set; }

        public void Extend(Interval<T> other)
        {
            ExtendStart(other.From);
            ExtendEnd(other.To);
        }

        /// <summary>
        /// A single value widens the range to include it, e.g. [5,10] extended by 12 becomes
        /// [5,12]; a value inside the range changes nothing.
        /// </summary>
        public void Extend(T value)
        {
            ExtendStart(value);
            ExtendEnd(value);
        }

        public void ExtendStart(T value)
        {
            if (From.CompareTo(value) > 0)
            {
                From = value;
            }
        }

        public void ExtendEnd(T value)
        {
            if (To.CompareTo(value) < 0)
            {
                To = value;
            }
        }
    }
}
