/*
 * Query criteria for a stats run: the PLU, optional date bounds and an optional set of transfer
 * types.
 */
using System;
using System.Collections.Generic;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Services.Calculation;

internal interface IStockItemStatsOptions
{
	IPlu Plu { get; }

	DateTime? DateFrom { get; }

	DateTime? DateTo { get; }

	IReadOnlyCollection<StockTransferType>? Types { get; }
}
