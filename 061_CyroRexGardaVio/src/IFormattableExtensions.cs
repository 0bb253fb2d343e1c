/*
 * Formats any IFormattable with the invariant culture, as ChduStatus does for the firmware minor
 * version.
 */
using System;
using System.Globalization;

namespace CyroRex.GardaVio {

    internal static class IFormattableExtensions {

        public static string ToInvariantString(this IFormattable self, string format) {
            return self.ToString(format, CultureInfo.InvariantCulture);
        }

    }

}
