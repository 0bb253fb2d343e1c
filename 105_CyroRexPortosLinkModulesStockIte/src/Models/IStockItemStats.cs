/*
 * Result of one stats run: the options it was computed with and the list of computed items, each
 * tied to a stock transfer.
 */
using System.Collections.Generic;
using CyroRex.Portos.Link.Modules.StockItemStats.Services.Calculation;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Models;

internal interface IStockItemStats
{
	IStockItemStatsOptions Options { get; }

	IReadOnlyList<IStockItemStatsItem> Items { get; }
}
