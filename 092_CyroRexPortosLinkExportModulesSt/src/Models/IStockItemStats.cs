/*
 * Read-only view of one statistics run: the options it was built from and the list of computed
 * items.
 */
using CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Calculation;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Models
{
    internal interface IStockItemStats
    {
        IStockItemStatsOptions Options { get; }

        IReadOnlyList<IStockItemStatsItem> Items { get; }
    }
}
