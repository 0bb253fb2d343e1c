/*
 * Declares asynchronous read, upsert and delete of a daily sales report, keyed by fiscal name and
 * a fiscal memory serial number.
 */
using System.Threading;
using System.Threading.Tasks;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Repositories
{
    internal interface ICurrentDailySalesReportRepository
    {
        Task<DailySalesReport> GetAsync(string fiscalName, string fiscalMemorySerialNumber, CancellationToken cancellationToken);
        
        /// <summary>
        /// Upsert takes no separate serial number and returns a report.
        /// </summary>
        Task<DailySalesReport> UpdateOrCreateAsync(string fiscalName, DailySalesReport dsr, CancellationToken cancellationToken);
        
        Task DeleteAsync(string fiscalName, string fiscalMemorySerialNumber, CancellationToken cancellationToken);
    }
}
