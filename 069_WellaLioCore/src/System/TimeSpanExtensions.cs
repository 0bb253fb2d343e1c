using System.Numerics;
using System.Threading;

namespace System
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Infinite is -1 millisecond
        /// Use this property to assert if the timeout period of that
        /// cancellation handle is set to infinity
        /// </summary>
        public static bool IsInfinite(this TimeSpan self)
                => self == Timeout.InfiniteTimeSpan;

        /// <summary>
        /// Always TRUE for infinite or finite spans
        /// </summary>
        public static bool IsTimeout(this TimeSpan self)
                => self.IsInfinite()
                        || self.IsFiniteTimeout();

        /// <summary>
        /// BCL timeouts are calculated with Int32 precision
        /// if this TimeSpan is NOT infinity OR NOT within the limits of Int32 calculations
        /// an exception will be thrown
        /// </summary>
        public static int GetTimeout(this TimeSpan self)
        {
            if (!self.IsTimeout())
            {
                throw new ArgumentOutOfRangeException(nameof(self));
            }

            // IsTimeout guarantees -1 ms or 0..Int32.MaxValue ms here, so the cast cannot
            // overflow. Fractional milliseconds are truncated, e.g. 1.9 ms gives 1.
            return (int)self.TotalMilliseconds;
        }

        /// <summary>
        /// Excludes the infinite marker, so for any span at most one of IsInfinite and
        /// IsFiniteTimeout is true.
        /// </summary>
        public static bool IsFiniteTimeout(this TimeSpan self)
                => self != Timeout.InfiniteTimeSpan
                        && self.TotalMilliseconds >= 0
                        && self.TotalMilliseconds <= Int32.MaxValue;

        /// <summary>
        /// Zero counts as a duration. Negative spans do not, and that includes the infinite marker.
        /// </summary>
        public static bool IsDuration(this TimeSpan self)
            => self.TotalMilliseconds >= 0;

        public static bool IsNonZeroDuration(this TimeSpan self)
            => self.TotalMilliseconds > 0;
    }
}
