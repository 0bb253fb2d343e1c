/*
 * Declares read, write and delete operations for the current daily sales report, which is
 * addressed without any number or date key.
 */
using CyroRex.mPOS.Fiscals.Virtual.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Fiscals.Virtual.Services
{
    internal interface ICurrentDailySalesReportService
    {
        Task<DailySalesReport> GetOrDefault(CancellationToken cancellationToken);
        /// <summary>
        /// Returns a DailySalesReport, so callers can use the returned instance rather than the
        /// argument they passed.
        /// </summary>
        Task<DailySalesReport> UpdateOrCreate(DailySalesReport dsr, CancellationToken cancellationToken);
        Task Delete(CancellationToken cancellationToken);
    }
}
