/*
 * Mutable options for one statistics run: the PLU is set at construction but can be replaced,
 * while dates and types are optional filters. The types array is exposed through the interface as
 * a read-only collection.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Calculation;
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Calculation
{
    internal sealed class StockItemStatsOptions : IStockItemStatsOptions
    {
        public StockItemStatsOptions(IPlu plu)
        {
            Plu = plu;
        }

        public IPlu Plu { get; set; }

        public DateTime? DateFrom { get; set; }

        public DateTime? DateTo { get; set; }

        public StockTransferType[] Types { get; set; }

        IReadOnlyCollection<StockTransferType> IStockItemStatsOptions.Types => Types;
    }
}
