using System;
using System.Globalization;

namespace Adapters
{
    /// <summary>Represents a decimal value helpers.</summary>
    internal static class DecimalDigits
    {
        /// <summary>Counts the number of decimal places.</summary>
        /// <remarks>See: https://stackoverflow.com/a/13477689.</remarks>
        public static int GetScale(decimal self)
        {
            // The scale counts stored decimal places, trailing zeros included: 1.50m gives 2.
            var decimalBits = DecimalParts.FromDecimal(self);
            var scale = decimalBits.GetScaleValue();
            return scale;
        }

        /// <summary>Fixes a decimal places to prevent numbers as 3.3000000000000000000077. This numbers usually removes some digit decimal places.</summary>
        /// <remarks>See: https://stackoverflow.com/a/13477689.</remarks>
        public static decimal WithScale(decimal self, byte places)
        {
            // Cuts rather than rounds; with 2 places 3.456 becomes 345 and then 3.45. A large
            // value times the power can overflow decimal.
            var truncated = decimal.Truncate(self * (decimal)Math.Pow(10, places));
            var bits = DecimalParts.FromDecimal(truncated);
            // Rebuilding with the requested scale puts the decimal point back while keeping the
            // truncated integer bits.
            return new decimal(bits.GetLow(), bits.GetMid(), bits.GetHigh(), bits.GetIsNegative(), places);
        }

        /// <summary>Counts the number of all digits (including decimal places).</summary>
        /// <remarks>See: https://stackoverflow.com/a/13477689.</remarks>
        public static int CountDigits(decimal self)
        {
            return GetFormattedLength(self, CultureInfo.InvariantCulture);
        }

        /// <summary>Counts the number of all digits (including decimal places) by using a format provider.</summary>
        /// <remarks>See: https://stackoverflow.com/a/13477689.</remarks>
        public static int GetFormattedLength(decimal self, CultureInfo formatProvider)
        {
            // This counts characters, so a sign and decimal separator are included: -1.25 gives 5.
            var count = self.ToString(formatProvider).Length;
            return count;
        }
    }
}
