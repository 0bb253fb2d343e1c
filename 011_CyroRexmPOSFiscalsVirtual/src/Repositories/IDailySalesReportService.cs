/*
 * Declares lookups of stored daily sales reports, all asynchronous and cancellable. A single
 * report can be fetched by number or by close date, several by a numeric or date-time interval,
 * and the latest on its own.
 */
using CyroRex.mPOS.Fiscals.Virtual.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Fiscals.Virtual.Repositories
{
    internal interface IDailySalesReportService
    {
        Task<DailySalesReport> Get(uint number, CancellationToken cancellationToken);
        /// <summary>
        /// The overloads differ only by parameter type, so a DateTime argument selects the
        /// close-date lookup.
        /// </summary>
        Task<DailySalesReport> Get(DateTime dsrCloseDate, CancellationToken cancellationToken);
        Task<DailySalesReport[]> Get(NumericInterval interval, CancellationToken cancellationToken);
        Task<DailySalesReport[]> Get(DateTimeInterval interval, CancellationToken cancellationToken);
        Task<DailySalesReport> GetLast(CancellationToken cancellationToken);
    }
}
