/*
 * Converts a DateTimeOffset to UTC ticks and back; both directions apply TruncateMicroseconds, and
 * ConvertBack reads the ticks with a zero offset.
 */
using System;
using WellaLio.Core.Extensions;

namespace WellaLio.Storage.Indexing.Domain.Helpers
{
  internal static class DateToLongConverter
  {
    public static long Convert(DateTimeOffset date)
    {
      return date.TruncateMicroseconds().UtcTicks;
    }

    public static DateTimeOffset ConvertBack(long utcTicks)
    {
      return new DateTimeOffset(utcTicks, TimeSpan.Zero).TruncateMicroseconds();
    }
  }
}
