/*
 * Adds a sequence of purchase contexts to SaleStats one at a time, in order, and returns the same
 * instance so creation and filling can be chained. Null arguments throw.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
    internal static class SaleStatsExtensions
    {
        public static SaleStats AddRange(this SaleStats self, IEnumerable<PurchaseContext> purchaseContexts)
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (purchaseContexts is null)
            {
                throw new ArgumentNullException(nameof(purchaseContexts));
            }

            foreach (var purchaseContext in purchaseContexts)
            {
                self.Add(purchaseContext);
            }

            return self;
        }
    }
}
