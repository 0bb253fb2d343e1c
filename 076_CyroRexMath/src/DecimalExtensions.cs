/*
 * Decimal helpers: scale and normalization delegate to DecimalHelper, the integer check compares
 * the value with its truncation, and rounding defaults to midpoint away from zero.
 */
using CyroRex.Math.Helpers;
using System;

namespace CyroRex.Math
{
    /// <summary>
    /// Extension methods for decimal.
    /// </summary>
    public static class DecimalExtensions
    {
        public static int GetScale(this decimal value)
            => DecimalHelper.GetScale(value);

        public static int GetNormalizedScale(this decimal value)
            => Normalize(value).GetScale();

        public static decimal Normalize(this decimal value)
            => DecimalHelper.Normalize(value);

        /// <summary>
        /// For example, 3.0m truncates to 3 and compares equal, so it counts as an integer.
        /// </summary>
        public static bool IsInteger(this decimal self) => self == System.Math.Truncate(self);

        public static decimal RoundTo(this decimal self, byte decimals, MidpointRounding rounding = MidpointRounding.AwayFromZero)
            => System.Math.Round(self, decimals, rounding);
    }
}
