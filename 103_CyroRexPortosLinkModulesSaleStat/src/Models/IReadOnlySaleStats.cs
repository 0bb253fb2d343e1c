/*
 * Read-only result of a statistics run: analytical groups, the options used, and counts of stock
 * transfers, their items and tickets.
 */
using CyroRex.Portos.Link.Modules.SaleStats.Services;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal interface IReadOnlySaleStats
{
    IReadOnlyList<IReadOnlySaleStatsAnalyticalGroup> Groups { get; }
    ISaleStatsOptions Options { get; }
    int StockTransfersCount { get; }
    int StockTransferItemsCount { get; }
    int TicketsCount { get; }
}
