/*
 * Formats numbers and other formattable values with the invariant culture, so the output does not
 * depend on the current thread culture. For example, 1234.5 with format N1 gives 1,234.5
 * everywhere.
 */
using System;
using System.Globalization;

namespace CyroRex.Portos.Core.Extensions
{
  public static class ObjectExtensions
  {
    internal static string ToInvariantString(this byte self)
    {
      return self.ToString(CultureInfo.InvariantCulture);
    }

    internal static string ToInvariantString(this int self)
    {
      return self.ToString(CultureInfo.InvariantCulture);
    }

    internal static string ToInvariantString(this uint self)
    {
      return self.ToString(CultureInfo.InvariantCulture);
    }

    public static string ToInvariantString(this IFormattable self, string format)
    {
      if (self == null) { throw new ArgumentNullException(nameof(self)); }

      return self.ToString(format, CultureInfo.InvariantCulture);
    }
  }
}
