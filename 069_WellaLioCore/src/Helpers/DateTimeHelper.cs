using System;
using VatRates;

namespace WellaLio.Core.Helpers
{
    /// <summary>Represents a date/time helpers.</summary>
    public static class DateTimeHelper
    {
        /// <summary>Calculates a time difference between two dates.</summary>
        public static TimeSpan Difference(DateTime x, DateTime y)
        {
            // Absolute value, so argument order does not matter. Example: 10:00 and 09:58 give 2
            // minutes either way.
            var ticks = Math.Abs((x - y).Ticks);
            return new TimeSpan(ticks);
        }

        /// <summary>Calculates a start of the month.</summary>
        public static DateTime GetStartOfMonth(int year, int month)
        {
            // Throws ArgumentOutOfRangeException for a month outside 1 to 12.
            return new DateTime(year, month, 1);
        }

        /// <summary>Calculates an end of the month.</summary>
        public static DateTime GetEndOfMonth(int year, int month)
        {
            var dt = GetStartOfMonth(year, month);
            dt = dt.AddMonths(1); //add one month
            // Yields the last tick of the month, e.g. February 2024 ends at 29 Feb
            // 23:59:59.9999999, for inclusive range checks.
            return dt.AddTicks(-1); //remove last tick
        }

        /// <summary>Calculates a start of the year.</summary>
        public static DateTime GetStartOfYear(int year)
        {
            return new DateTime(year, 1, 1);
        }

        /// <summary>Calculates an end of the year.</summary>
        public static DateTime GetEndOfYear(int year)
        {
            // For year 9999 AddYears throws, because the next year is out of range.
            var end = GetStartOfYear(year).AddYears(1);
            return end.AddTicks(-1); //remove last tick
        }

        /// <summary>
        /// <para>Remove milliseconds to enable simple date comparison. Such as receipt datetime comparison on server side when comparing with database stored data.</para>
        /// <para> See https://stackoverflow.com/a/5166958 for example.</para>
        /// </summary> 
        public static DateTime TruncateMilliseconds(DateTime dateTime)
        {
            // Example: 12:30:45.678 becomes 12:30:45.000.
            return Truncate(dateTime, TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// <para>Remove milliseconds to enable simple date comparison. Such as receipt datetime comparison on server side when comparing with database stored data.</para>
        /// <para> See https://stackoverflow.com/a/5166958 for example.</para>
        /// </summary> 
        public static DateTimeOffset TruncateMilliseconds(DateTimeOffset dateTimeOffset)
        {
            // The offset is kept; only local ticks are cut.
            return Truncate(dateTimeOffset, TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// <para>Remove microseconds to enable simple date comparison. Such as receipt datetime comparison on server side when comparing with database stored data.</para>
        /// <para> See https://stackoverflow.com/a/5166958 for example.</para>
        /// </summary> 
        public static DateTimeOffset TruncateMicroseconds(DateTimeOffset dateTimeOffset)
        {
            // Cuts to whole milliseconds, dropping the sub-millisecond ticks.
            return Truncate(dateTimeOffset, TimeSpan.FromMilliseconds(1));
        }

        /// <summary>Truncate the specified date/time as <see cref="DateTime"/>.</summary>
        public static DateTime Truncate(DateTime dateTime, TimeSpan timeSpan)
        {
            // Zero is returned unchanged, which also avoids dividing by zero in the modulo.
            if(timeSpan == TimeSpan.Zero) return dateTime;

            // Extreme values are returned unchanged and never moved.
            if(dateTime == DateTime.MinValue || dateTime == DateTime.MaxValue) return dateTime;

            // Negative remainder, so the value always moves back to the previous multiple, never
            // forward.
            var removeTicks = -(dateTime.Ticks % timeSpan.Ticks);
            return dateTime.AddTicks(removeTicks);
        }

        /// <summary>Truncate the specified date/time as <see cref="DateTimeOffset"/>.</summary>
        private static DateTimeOffset Truncate(DateTimeOffset dateTimeOffset, TimeSpan timeSpan)
        {
            if(timeSpan == TimeSpan.Zero) return dateTimeOffset;

            if(dateTimeOffset == DateTimeOffset.MinValue || dateTimeOffset == DateTimeOffset.MaxValue) return dateTimeOffset;

            // Uses local clock ticks, so the cut happens on the displayed time, not on UTC.
            var removeTicks = -(dateTimeOffset.Ticks % timeSpan.Ticks);
            return dateTimeOffset.AddTicks(removeTicks);
        }

        internal static string ToInvariantString(DateTimeOffset dateTimeOffset)
        {
            // Keeps all seven fractional digits and the offset, for example 2020-01-02
            // 03:04:05.1234567+01:00.
            return dateTimeOffset.ToInvariantString("yyyy-MM-dd HH:mm:ss.fffffffzzz");
        }
    }
}
