/*
 * Provides fixed English and Slovak cultures, each in a neutral and a region-specific form, for
 * merging into a caller's culture list.
 */
using System.Globalization;

namespace CyroRex.Expose.Net.AspNetCore
{
    public static class SupportedCultures
    {
        public static readonly CultureInfo En = new("en");
        public static readonly CultureInfo EnUs = new("en-US");
        public static readonly CultureInfo Sk = new("sk");
        public static readonly CultureInfo SkSk = new("sk-SK");

        /// <summary>
        /// Appends en, en-US, sk and sk-SK in that order after any existing entries, skipping each
        /// one the collection already contains, so repeated calls add no duplicates.
        /// </summary>
        public static void TryAdd(ICollection<CultureInfo> cultures)
        {
            if (!cultures.Contains(En))
            {
                cultures.Add(En);
            }

            if (!cultures.Contains(EnUs))
            {
                cultures.Add(EnUs);
            }

            if (!cultures.Contains(Sk))
            {
                cultures.Add(Sk);
            }

            if (!cultures.Contains(SkSk))
            {
                cultures.Add(SkSk);
            }
        }
    }
}
