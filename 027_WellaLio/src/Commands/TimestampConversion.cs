using System;
using WellaLio;

namespace Commands;

/// <summary>
/// Converts between DateTimeOffset and UTC ticks, applying TruncateMicroseconds in both directions;
/// FromUtcTicks always gives a zero offset.
/// </summary>
internal static class TimestampConversion
{
    public static long ToUtcTicks(DateTimeOffset date)
    {
        return
            date.TruncateMicroseconds().UtcTicks;
    }

    public static DateTimeOffset FromUtcTicks(long ticks)
    {
        return
            new DateTimeOffset(
                ticks: ticks,
                offset: TimeSpan.Zero).TruncateMicroseconds();
    }
}
