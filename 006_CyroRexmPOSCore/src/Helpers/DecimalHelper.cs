/*
 * Reads and rewrites the scale of decimal values. It unpacks decimal.GetBits into a DecimalData
 * that holds the 96-bit integer, the sign and the scale, and builds new decimals from those parts.
 * It also measures how many characters a value prints as. SetScale is the only member that
 * rebuilds a value, while GetScale reads the scale straight from the packed flags.
 */
using System;
using System.Globalization;

namespace CyroRex.mPOS.Core.Helpers
{
    internal static class DecimalHelper
    {
        public static int GetScale(decimal value)
        {
            DecimalData data = DecimalData.Create(value);

            return data.Scale;
        }

        public static decimal SetScale(decimal value, byte scale)
        {
            // Multiplying by 10^scale and truncating leaves an integer whose bits become the
            // digits of the result, so extra places are cut, not rounded: 1.2345 with scale 2
            // gives 123.45, then 123, then 1.23. Large values can overflow in the multiplication,
            // and the decimal constructor rejects scales above 28.
            DecimalData data = DecimalData.Create(decimal.Truncate(value * (decimal)System.Math.Pow(10, scale)));

            return new decimal(data.LO, data.MID, data.HI, data.IsNegative, scale);
        }

        public static int GetStringLength(decimal value)
        {
            return GetStringLength(value, CultureInfo.InvariantCulture);
        }

        public static int GetStringLength(decimal value, CultureInfo culture)
        {
            // The printed form keeps trailing zeros and the sign, so 1.50m gives "1.50" with
            // length 4, while -1.5m gives length 4 as "-1.5".
            return value.ToString(culture).Length;
        }
    }

    /// <summary>
    /// Holder for the raw parts of a decimal; ToDecimal rebuilds the same value from them.
    /// </summary>
    internal sealed class DecimalData
    {
        public static DecimalData Create(decimal value)
        {
            int[] bits = decimal.GetBits(value);

            // Word 3 of GetBits carries the sign in its top bit and the scale in bits 16 to 23;
            // the 0x7F mask keeps only the scale, which never exceeds 28.
            bool isNegative = (bits[3] & 0x80000000) != 0;
            byte scale = (byte)((bits[3] >> 16) & 0x7F);

            return new DecimalData
            {
                LO = bits[0],
                MID = bits[1],
                HI = bits[2],
                IsNegative = isNegative,
                Scale = scale
            };
        }

        public int LO { get; private set; }
        public int MID { get; private set; }
        public int HI { get; private set; }

        public bool IsNegative { get; private set; }
        public byte Scale { get; private set; }

        public decimal ToDecimal()
        {
            return new decimal(LO, MID, HI, IsNegative, Scale);
        }
    }
}
