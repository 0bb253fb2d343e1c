/*
 * Tests a nullable for one specific value; null never matches, so ((int?)null).HasValue(0) is
 * false.
 */
using System.Collections.Generic;

namespace CyroRex.Portos.Core.Extensions
{
  public static class NullableExtensions
  {
    public static bool HasValue<T>(this T? obj, T value) where T : struct
    {
      return obj.HasValue && EqualityComparer<T>.Default.Equals(obj.Value, value);
    }
  }
}
