/*
 * Builds stats for the given options asynchronously, reporting progress through IProgress and
 * observing the cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Link.Modules.StockItemStats.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Services.Calculation;

internal interface IStockItemStatsFactory
{
	Task<IStockItemStats> GetStockItemStatsAsync(IStockItemStatsOptions options, IProgress<ProgressUpdate> progress, CancellationToken cancellationToken);
}
