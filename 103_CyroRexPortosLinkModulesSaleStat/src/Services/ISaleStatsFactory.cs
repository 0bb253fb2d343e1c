/*
 * Builds a statistics result for the given options asynchronously, reporting progress through
 * ProgressUpdate values and observing cancellation.
 */
using CyroRex.Portos.Link.Modules.SaleStats.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Modules.SaleStats.Services;

internal interface ISaleStatsFactory
{
    Task<IReadOnlySaleStats> GetSaleStatsAsync(
        ISaleStatsOptions options,
        IProgress<ProgressUpdate> progress,
        CancellationToken cancellationToken);
}
