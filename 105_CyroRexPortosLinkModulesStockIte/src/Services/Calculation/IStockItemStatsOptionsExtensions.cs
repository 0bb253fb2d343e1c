/*
 * Builds the PluId key from the options' Plu code and stock name, which is used to filter stock
 * records.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Services.Calculation;

internal static class IStockItemStatsOptionsExtensions
{
    public static PluId GetPluId(this IStockItemStatsOptions self)
    {
        return new PluId(self.Plu.Code, self.Plu.StockName);
    }
}
