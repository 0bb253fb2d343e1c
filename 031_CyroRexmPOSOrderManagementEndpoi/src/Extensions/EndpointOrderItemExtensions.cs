/*
 * Classifies an item by comparing Quantity.Amount with decimal zero; for any item exactly one of
 * the three checks is true.
 */
using System;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.Extensions
{
    internal static class EndpointOrderItemExtensions
    {
        public static bool HasPositiveQuantity(this EndpointOrderItem self)
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return self.Quantity.Amount > 0m;
        }

        public static bool HasNegativeQuantity(this EndpointOrderItem self)
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return self.Quantity.Amount < 0m;
        }

        public static bool HasZeroQuantity(this EndpointOrderItem self)
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            // Decimal equality ignores scale, so 0.00 counts as zero here.
            return self.Quantity.Amount == 0m;
        }
    }
}
