/*
 * Combines successive percentage discounts into one equivalent percentage.
 */
using System;
using CyroRex.Math.Extensions;

namespace CyroRex.mPOS.Core.Helpers
{
    public static class DiscountRateHelper
    {
        /// <summary>
        /// Each percent becomes a fraction, the remaining shares are multiplied, and one minus the
        /// product is returned as a percent: 50 and 25 give 0.5 × 0.75 = 0.375 remaining, so the
        /// result is 62.50. An empty array leaves the product at 1 and returns 0, and a null array
        /// throws.
        /// </summary>
        public static decimal GetCombinedDiscountRate(params decimal[] discounts)
        {
            if (discounts == null)
            {
                throw new ArgumentNullException(nameof(discounts));
            }

            decimal total = decimal.One;

            foreach (decimal item in discounts)
            {
                decimal rate = NormalizeDiscount(item);

                total *= decimal.One - rate;
            }

            decimal result = (decimal.One - total).RoundTo(4); // 0.3750 inside of formula.

            return result * 100M; // 37.50 outside of formula.
        }

        private static decimal NormalizeDiscount(decimal discountRate)
        {
            return (discountRate / 100M).RoundTo(4);
        }
    }
}
