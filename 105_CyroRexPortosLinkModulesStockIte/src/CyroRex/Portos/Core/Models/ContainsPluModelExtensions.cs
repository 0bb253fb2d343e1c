/*
 * Answers whether a stock transfer or stock taking refers to a given PLU, which matches only when
 * both code and stock name are equal. A transfer checks each item's source and destination PLU,
 * and a PLU also matches when any PLU in its receipt matches, searched recursively.
 */
using System;
using System.Linq;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Models;

internal static class ContainsPluModelExtensions
{
    public static bool ContainsPlu(this StockTransfer self, PluId pluId)
    {
        ArgumentNullException.ThrowIfNull(self, nameof(self));

        return self.Items.Any(i => i.ContainsPlu(pluId));
    }

    public static bool ContainsPlu(this StockTransferItem self, PluId pluId)
    {
        ArgumentNullException.ThrowIfNull(self, nameof(self));

        // A missing source or destination PLU counts as no match.
        return (self.SourcePlu?.IsOrContainsPlu(pluId) ?? false)
            || (self.DestinationPlu?.IsOrContainsPlu(pluId) ?? false);
    }

    public static bool IsOrContainsPlu(this StockTransferItemPlu self, PluId pluId)
    {
        ArgumentNullException.ThrowIfNull(self, nameof(self));

        // && binds tighter than ||, so an exact code and stock match and a receipt hit are
        // alternatives.
        return self.Code == pluId.Code
               && self.StockName == pluId.StockName
               || (self.Receipt?.Any(i => i.IsOrContainsPlu(pluId)) ?? false);
    }

    public static bool ContainsPlu(this StockTaking self, PluId pluId)
    {
        ArgumentNullException.ThrowIfNull(self, nameof(self));

        return self.Items.Any(
            i => i.Plu.Code == pluId.Code
                 && i.Plu.StockName == pluId.StockName
        );
    }
}
