/*
 * Decimal helpers: a whole-number test, and away-from-zero rounding that MoneyExtensions uses for
 * discounts.
 */
using System;

namespace CyroRex.Math.Extensions
{
    public static class DecimalExtensions
    {
        public static bool IsIntegralValue(this decimal value)
        {
            var remainder = value % 1;
            return remainder == 0;
        }

        public static decimal RoundTo(this decimal self, byte decimals)
        {
            // For example, 2.345 rounded to two places gives 2.35.
            return System.Math.Round(self, decimals, MidpointRounding.AwayFromZero);
        }
    }
}
