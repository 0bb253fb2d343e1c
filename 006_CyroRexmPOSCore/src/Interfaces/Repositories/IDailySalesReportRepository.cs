/*
 * Declares the asynchronous contract for DailySalesReport records. Each member returns a Task and
 * accepts a CancellationToken. Reports can be reached three ways: by string id, by a composite of
 * fiscal data, or as the current report of a named fiscal. Listing and counting accept an optional
 * DailySalesReportQuery or DailySalesReportQueryFilter to narrow the result.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IDailySalesReportRepository : IQueryableRepository<DailySalesReport>
    {
        Task<DailySalesReport[]> GetAll(CancellationToken cancellationToken);
        Task<CyroRex.Data.Querying.IQueryResult<DailySalesReport>> GetAll(DailySalesReportQuery query, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(DailySalesReportQueryFilter filter, CancellationToken cancellationToken);
        Task<DailySalesReport> Get(string id, CancellationToken cancellationToken);
        /// <summary>
        /// This overload identifies a report by three parts together: fiscal name, report number
        /// and fiscal memory serial number. The number is a uint, so it can never be negative.
        /// </summary>
        Task<DailySalesReport> Get(string fiscalName, uint dailySalesReportNumber, string fiscalMemorySerialNumber, CancellationToken cancellationToken);
        Task<bool> Exists(string id, CancellationToken cancellationToken);
        /// <summary>
        /// Takes only the fiscal name, with no report number or serial number.
        /// </summary>
        Task<DailySalesReport> GetCurrentByFiscalName(string fiscalName, CancellationToken cancellationToken);
        Task<DailySalesReport> Create(DailySalesReport dsr, CancellationToken cancellationToken);
        Task<DailySalesReport> UpdateOrCreate(DailySalesReport dsr, CancellationToken cancellationToken);
        Task<DailySalesReport> Delete(string id, CancellationToken cancellationToken);
    }
}
