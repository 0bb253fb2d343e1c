/*
 * Date and time helpers for month and year bounds, tick-based truncation and absolute differences;
 * the second and millisecond shortcuts all go through the two Truncate overloads, which share one
 * rule.
 */
using System;

using VatRates;

namespace Utilities
{
    internal static class DateTimeUtil
    {
        /// <summary>
        /// Subtracts the raw values, so Kind is ignored; DateTimeOffsetHelper instead compares
        /// instants, since DateTimeOffset subtraction works on UTC.
        /// </summary>
        public static TimeSpan AbsoluteDifference(DateTime first, DateTime second)
        {
            var ticks = Math.Abs((first - second).Ticks);
            return new TimeSpan(ticks);
        }

        public static DateTime FirstDayOfMonth(int year, int month)
        {
            return new DateTime(year, month, 1);
        }

        /// <summary>
        /// Returns the last tick of the month, not midnight: for month 2 of a leap year the result
        /// is the 29th at 23:59:59.9999999.
        /// </summary>
        public static DateTime LastDayOfMonth(int year, int month)
        {
            var date = FirstDayOfMonth(year, month);
            date = date.AddMonths(1);
            return date.AddTicks(-1);
        }

        public static DateTime FirstDayOfYear(int year)
        {
            return new DateTime(year, 1, 1);
        }
        public static DateTime LastDayOfYear(int year)
        {
            return FirstDayOfYear(year).AddYears(1).AddTicks(-1);
        }

        public static DateTime TruncateToSecond(DateTime value)
        {
            return Truncate(value, TimeSpan.FromSeconds(1));
        }
        public static DateTimeOffset TruncateOffsetToSecond(DateTimeOffset value)
        {
            return Truncate(value, TimeSpan.FromSeconds(1));
        }
        public static DateTimeOffset TruncateOffsetToMillisecond(DateTimeOffset value)
        {
            return Truncate(value, TimeSpan.FromMilliseconds(1));
        }
        
        public static DateTime Truncate(DateTime value, TimeSpan precision)
        {
            // A zero precision would make the modulo below divide by zero, so the value is
            // returned unchanged.
            if (precision == TimeSpan.Zero)
            {
                return value;
            }

            if (value == DateTime.MinValue || value == DateTime.MaxValue)
            {
                return value;
            }

            // Removes the remainder past the last whole precision unit, and Kind is kept. With 1 s
            // (10,000,000 ticks), a time ending in 12.3456789 s loses 3,456,789 ticks and ends in
            // 12 s.
            var ticks = -(value.Ticks % precision.Ticks);
            return value.AddTicks(ticks);
        }
        private static DateTimeOffset Truncate(DateTimeOffset value, TimeSpan precision)
        {
            if (precision == TimeSpan.Zero)
            {
                return value;
            }

            if (value == DateTimeOffset.MinValue || value == DateTimeOffset.MaxValue)
            {
                return value;
            }

            // Truncates the local clock ticks and keeps the offset.
            var ticks = -(value.Ticks % precision.Ticks);
            return value.AddTicks(ticks);
        }
        internal static string FormatTimestamp(DateTimeOffset value)
        {
            return InvariantFormatExtensions.ToInvariantString(value, Messages.Strings.ch());
        }
    }

    internal static class DateTimeOffsetHelper
    {
        public static TimeSpan AbsoluteDifference(DateTimeOffset first, DateTimeOffset second)
        {
            var ticks = Math.Abs((first - second).Ticks);
            return new TimeSpan(ticks);
        }
    }

}
