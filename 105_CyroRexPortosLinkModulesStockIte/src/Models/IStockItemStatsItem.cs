/*
 * One row of the stats: a stock transfer with an optional stock taking and ticket. The row holds
 * the net quantity and purchase price of the chosen PLU in that transfer, plus stock-taking
 * quantities when present.
 */
using CyroRex.Math;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Models;

internal interface IStockItemStatsItem
{
	StockTransfer StockTransfer { get; }

	StockTaking? StockTaking { get; }

	Ticket? Ticket { get; }

	Quantity TotalQuantity { get; }

	Price TotalPurchasePriceWithoutVat { get; }

	Money AveragePurchasePriceWithoutVat { get; }

	Quantity? StockTakingItemExpectedQuantity { get; }

	Quantity? StockTakingItemActualQuantity { get; }
}
