/*
 * Declares asynchronous queries over daily sales reports for one fiscal name. A query can return
 * the last report, one report by number or close date, or an array for a numeric or date-time
 * interval.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Repositories
{
    internal interface IDailySalesReportRepository
    {
        Task<DailySalesReport> GetLastOrDefaultAsync(string fiscalName, CancellationToken cancellationToken);

        Task<DailySalesReport> GetAsync(string fiscalName, uint number, CancellationToken cancellationToken);
        
        Task<DailySalesReport> GetAsync(string fiscalName, DateTime dsrCloseDate, CancellationToken cancellationToken);
        
        /// <summary>
        /// Interval overloads return arrays, so one call can yield several reports.
        /// </summary>
        Task<DailySalesReport[]> GetAsync(string fiscalName, NumericInterval interval, CancellationToken cancellationToken);
        
        Task<DailySalesReport[]> GetAsync(string fiscalName, DateTimeInterval interval, CancellationToken cancellationToken);
    }
}
