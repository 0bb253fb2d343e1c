/*
 * Contract for exporting Plu sales matching a filter to a file, asynchronously and cancellably.
 */
using CyroRex.mPOS.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.Sale.Services
{
    public interface IPluSalesExportService
    {
        Task ExportPlusAsync(string filePath, SaleExportFilter filter, CancellationToken cancellationToken);
    }
}
