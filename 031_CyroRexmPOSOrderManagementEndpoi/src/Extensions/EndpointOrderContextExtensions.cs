/*
 * Splits an order's items by the sign of their quantity, with zero counted among the non-negative
 * items, so each item lands in exactly one of the two filtered sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.Extensions
{
    internal static class EndpointOrderContextExtensions
    {
        public static IEnumerable<EndpointOrderItem> GetPositiveOrZeroQuantityItems(this EndpointOrderContext context)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // Where is lazy, so the filter runs when the result is enumerated; the order slip
            // calls ToArray on it straight away.
            return context.Items.Where(i => !i.HasNegativeQuantity());
        }

        public static bool HasNegativeQuantityItems(this EndpointOrderContext context)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // Any stops at the first negative item it meets.
            return context.Items.Any(i => i.HasNegativeQuantity());
        }

        public static IEnumerable<EndpointOrderItem> GetNegativeQuantityItems(this EndpointOrderContext context)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            return context.Items.Where(i => i.HasNegativeQuantity());
        }
    }
}
