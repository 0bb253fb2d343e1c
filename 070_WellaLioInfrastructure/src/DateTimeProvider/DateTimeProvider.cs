/*
 * Returns the current time shifted into one fixed time zone, local by default; the async interface
 * method runs the same read on the thread pool.
 */
using WellaLio.Core.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Infrastructure.DateTimeProvider
{
    class DateTimeProvider : IDateTimeProvider
    {
        TimeZoneInfo TimeZoneInfo { get; }

        public DateTimeProvider() : this(TimeZoneInfo.Local)
        {
        }

        protected DateTimeProvider(TimeZoneInfo timeZoneInfo)
        {
            TimeZoneInfo = timeZoneInfo ?? throw new ArgumentNullException(nameof(timeZoneInfo));
        }

        public DateTimeOffset GetNow()
        {
            DateTimeOffset utcNow = DateTimeOffset.UtcNow;

            return ConvertTime(utcNow);
        }

        internal DateTimeOffset ConvertTime(DateTimeOffset utcDateTime)
        {
            // Same instant, new offset: 12:00 +00:00 becomes 13:00 +01:00 in a zone one hour
            // ahead.
            return TimeZoneInfo.ConvertTime(utcDateTime, TimeZoneInfo);
        }

        Task<DateTimeOffset> IDateTimeProvider.GetNowAsync(CancellationToken cancellationToken)
        {
            // The token only stops a not-yet-started task; a running GetNow is not interrupted.
            return Task.Run(() =>
            {
                return GetNow();
            }, cancellationToken);
        }
    }
}
