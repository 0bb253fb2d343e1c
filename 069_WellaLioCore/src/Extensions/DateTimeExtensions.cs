using System;

namespace WellaLio.Core.Extensions
{
    /// <summary>Represents a date/time extensions.</summary>
    public static class DateTimeExtensions
    {
        /// <summary>Truncate last milliseconds ticks.</summary>
        public static DateTime TruncateMilliseconds(this DateTime self)
        {
            // Cuts down to whole seconds. Example: 12:00:00.999 becomes 12:00:00.
            return Helpers.DateTimeHelper.TruncateMilliseconds(self);
        }

        /// <summary>Truncate last milliseconds ticks.</summary>
        public static DateTimeOffset TruncateMilliseconds(this DateTimeOffset self)
        {
            return Helpers.DateTimeHelper.TruncateMilliseconds(self);
        }

        /// <summary>Truncate last microseconds ticks.</summary>
        public static DateTimeOffset TruncateMicroseconds(this DateTimeOffset self)
        {
            // Cuts down to whole milliseconds.
            return Helpers.DateTimeHelper.TruncateMicroseconds(self);
        }
    }
}
