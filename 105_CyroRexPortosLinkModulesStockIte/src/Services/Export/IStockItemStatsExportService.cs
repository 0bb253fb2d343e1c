/*
 * Writes a computed stats result to the given file path asynchronously, observing the cancellation
 * token.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Link.Modules.StockItemStats.Models;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Services.Export;

internal interface IStockItemStatsExportService
{
	Task ExportStatsAsync(IStockItemStats stats, string filePath, CancellationToken cancellationToken);
}
