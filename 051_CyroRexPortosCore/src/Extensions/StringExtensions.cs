/*
 * Runs a culture-invariant substring test that ignores case and nonspacing marks, so
 * Café.IsLike(cafe) and ABC.IsLike(b) are both true.
 */
using System.Globalization;

namespace CyroRex.Portos.Core.Extensions
{
  internal static class StringExtensions
  {
    public static bool IsLike(this string self, string q)
    {
      var compare = CultureInfo.InvariantCulture.CompareInfo;
      var options = CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace;
      return compare.IndexOf(self, q, options) != -1;
    }
  }
}
