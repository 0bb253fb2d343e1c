/*
 * Reports whether a string contains another, comparing with the invariant culture and ignoring
 * case and nonspacing marks such as accents.
 */
using System.Globalization;

namespace CyroRex.mPOS.Core.Extensions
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
