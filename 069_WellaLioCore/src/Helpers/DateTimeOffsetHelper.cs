using System;

namespace WellaLio.Core.Helpers
{
    /// <summary>Represents a date/time helpers.</summary>
    public static class DateTimeOffsetHelper
    {
        /// <summary>Calculates a time difference between two dates.</summary>
        public static TimeSpan Difference(DateTimeOffset x, DateTimeOffset y)
        {
            // Compares instants in UTC, so equal moments with different offsets give zero.
            var ticks = Math.Abs((x - y).Ticks);
            return new TimeSpan(ticks);
        }
    }
}
