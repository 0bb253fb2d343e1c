using System;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Helpers
{
    public static class DiscountRateHelper
    {
        /// <summary>
        /// If two discount rates are applied on a product, the rates must be combined for getting the final discount rate.
        /// The two discount rates cannot be simple added. e.g. 50% + 20% = 70%
        /// For instance a product with default price of 100 costs: ((100 - 50%) - 20%) = 40
        /// The combined discount rate of 50% and 20% would be 60%!
        /// </summary>
        public static DiscountRate? GetCombinedDiscountRate(params DiscountRate?[] discounts)
        {
            if (discounts == null)
            {
                throw new ArgumentNullException(nameof(discounts));
            }

            // Holds the fraction of the price still paid after each rate. For example, 0.5 and 0.2
            // leave 1 × 0.5 × 0.8 = 0.4, so the combined rate is 0.6. An empty array gives a
            // combined rate of 0.
            decimal remainingPerMil = decimal.One;

            foreach (DiscountRate? discount in discounts)
            {
                remainingPerMil = remainingPerMil * (decimal.One - discount.ToDecimal());
            }

            return DiscountRate.FromDecimal(decimal.One - remainingPerMil);
        }
    }
}
