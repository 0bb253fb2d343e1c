/*
 * Declares one asynchronous operation that writes a stock item statistics object to the given file
 * path and accepts a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Models;
using CyroRex.Portos.Link.Infrastructure.Services;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Export
{
    interface IStockItemStatsExportService
    {
        Task ExportStatsAsync(IStockItemStats stats, string filePath, CancellationToken cancellationToken);
    }
}
