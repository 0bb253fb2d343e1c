/*
 * Lets a stock transfer item PLU be used directly for category lookups by deriving its PluId and
 * delegating to the helper's PluId overload. Null arguments throw ArgumentNullException.
 */
using System;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
    internal static class ArticleCategoryHelperExtensions
    {
        public static bool TryGetArticleCategoryLabel(this IArticleCategoryHelper self, StockTransferItemPlu plu, out string label)
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (plu is null)
            {
                throw new ArgumentNullException(nameof(plu));
            }

            var pluId = plu.GetPluId();
            return self.TryGetArticleCategoryLabel(pluId, out label);
        }
    }
}
