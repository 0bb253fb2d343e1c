/*
 * Contract for building statistics asynchronously from options while reporting progress and
 * honouring cancellation; StockItemStatsFactory implements it by loading transfers and stock
 * takings for the PLU.
 */
using CyroRex.Portos.Link.ExportModules.StockItemStats.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Calculation
{
    internal interface IStockItemStatsFactory
    {
        Task<IStockItemStats> GetStockItemStatsAsync(IStockItemStatsOptions options, IProgress<ProgressValue> progress, CancellationToken cancellationToken);
    }
}
