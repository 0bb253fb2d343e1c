/*
 * Converts a DateTimeOffset to the same instant expressed in another time zone's offset.
 */
namespace Assertions;

using System;

internal static class DateTimeOffsetExtensions {
  public static DateTimeOffset ConvertToZone(this DateTimeOffset dateTimeOffset, TimeZoneInfo timeZoneInfo) {
    return TimeZoneInfo.ConvertTime(dateTimeOffset, timeZoneInfo);
  }
}
