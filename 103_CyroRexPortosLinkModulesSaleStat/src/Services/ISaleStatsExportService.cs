/*
 * Writes a finished statistics result to a file path, asynchronously and with cancellation.
 */
using CyroRex.Portos.Link.Modules.SaleStats.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Modules.SaleStats.Services;

internal interface ISaleStatsExportService
{
    Task ExportSaleStatsAsync(
        IReadOnlySaleStats stats,
        string filePath,
        CancellationToken cancellationToken);
}
