/*
 * Works on decimals through their raw four-integer layout from decimal.GetBits. DecimalParts
 * splits that layout into the 96-bit integer, the sign and the scale. DecimalHelper uses the split
 * to read a scale or to rebuild a value truncated to a chosen number of fractional digits.
 */
using System;
using System.Globalization;

namespace Utilities
{

    internal static class DecimalHelper
    {
        public static int GetScale(decimal value)
        {
            return DecimalParts.FromDecimal(value).Scale;
        }

        public static decimal? TruncateNullableToScale(decimal? value, byte scale)
        {
            if (!value.HasValue)
            {
                return default(decimal?);
            }

            return TruncateToScale(value.Value, scale);
        }
        public static decimal TruncateToScale(decimal value, byte scale)
        {
            // Shifts the kept digits into the integer part, drops the rest toward zero and
            // re-applies the scale; e.g. 3.14159 with scale 2 becomes 314.159, then 314, then
            // 3.14, and -3.149 gives -3.14.
            var parts = DecimalParts.FromDecimal(decimal.Truncate(value * (decimal)Math.Pow(10, scale)));
            return new decimal(parts.Low, parts.MID, parts.High, parts.IsNegative, scale);
        }

        internal static int CountDigits(decimal value)
        {
            return CountDigitsWithCulture(value, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Measures the formatted text, so a sign and a decimal separator count too: -1.50 in
        /// invariant culture gives 5.
        /// </summary>
        internal static int CountDigitsWithCulture(decimal value, CultureInfo culture)
        {
            return value.ToString(culture).Length;
        }
    }

    internal sealed class DecimalParts 
    {
        public static DecimalParts FromDecimal(decimal value)
        {
            var bits = decimal.GetBits(value);

            // The flags word keeps the sign in bit 31 and the scale, 0 to 28, from bit 16 upward.
            var isNegative = (bits[3] & 0x80000000) != 0;
            var scale = (byte)((bits[3] >> 16) & 0x7F);

            return new DecimalParts
            {
                Low = bits[0],
                MID = bits[1],
                High = bits[2],
                IsNegative = isNegative,
                Scale = scale
            };
        }

        public int Low { get; private set; }

        public int MID { get; private set; }

        public int High { get; private set; }

        public bool IsNegative { get; private set; }

        public byte Scale { get; private set; }

        public decimal ToDecimal()
        {
            return new decimal(Low, MID, High, IsNegative, Scale);
        }

    }

}
