/*
 * Asynchronous contract for daily sales reports: listing with or without a query, fetching by id,
 * looking up the current or last closed report for a fiscal given by name, and performing a new
 * report.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IDailySalesReportManager
    {
        /// <summary>
        /// The query overload returns IQueryResult, while the parameterless one returns a plain
        /// read-only list.
        /// </summary>
        Task<IQueryResult<DailySalesReport>> GetAllAsync(DailySalesReportQuery query, CancellationToken token);

        Task<IReadOnlyList<DailySalesReport>> GetAllAsync(CancellationToken token);

        Task<DailySalesReport> GetAsync(string id, CancellationToken token);

        Task<DailySalesReport> GetCurrentDailySalesReportOrDefaultAsync(string fiscalName, CancellationToken token);

        Task<DailySalesReport> GetLastClosedDailySalesReportOrDefaultAsync(string fiscalName, CancellationToken token);

        /// <summary>
        /// Returns the resulting DailySalesReport for the named fiscal.
        /// </summary>
        Task<DailySalesReport> PerformDailySalesReportAsync(string fiscalName, CancellationToken cancellationToken);
    }
}
