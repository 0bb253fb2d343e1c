/*
 * Declares the contract for writing an already built SaleStats object to a file path,
 * asynchronously and cancellably.
 */
using CyroRex.Portos.Link.ExportModules.SaleStats.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Services
{
    interface ISaleStatsExportService
    {
        Task ExportSaleStatsAsync(Models.SaleStats stats, string filePath, CancellationToken cancellationToken);
    }
}
