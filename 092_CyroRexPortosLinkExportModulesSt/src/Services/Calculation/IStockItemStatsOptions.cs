/*
 * Input for a statistics run: the PLU to track, optional inclusive date bounds, and optional
 * transfer types that restrict the load.
 */
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Calculation
{
    internal interface IStockItemStatsOptions
    {
        IPlu Plu { get; }

        DateTime? DateFrom { get; }

        DateTime? DateTo { get; }

        IReadOnlyCollection<StockTransferType> Types { get; }
    }
}
