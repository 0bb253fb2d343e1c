/*
 * Declares the asynchronous contract for StockTransfer records, addressed by a string id. Every
 * member returns a Task and takes a CancellationToken. Listing and counting come both unrestricted
 * and through a StockTransferQuery or StockTransferQueryFilter.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IStockTransferRepository : IQueryableRepository<StockTransfer>
    {
        Task<StockTransfer[]> GetAll(CancellationToken cancellationToken);
        Task<CyroRex.Data.Querying.IQueryResult<StockTransfer>> GetAll(StockTransferQuery query, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(StockTransferQueryFilter filter, CancellationToken cancellationToken);
        Task<StockTransfer> Get(string id, CancellationToken cancellationToken);
        Task<bool> Exists(string id, CancellationToken cancellationToken);
        Task<StockTransfer> Create(StockTransfer stockTransfer, CancellationToken cancellationToken);
        Task<StockTransfer> UpdateOrCreate(StockTransfer stockTransfer, CancellationToken cancellationToken);
        /// <summary>
        /// This overload of UpdateOrCreate takes and returns a StockTransfer array, so several
        /// transfers can be written in one awaited call.
        /// </summary>
        Task<StockTransfer[]> UpdateOrCreate(StockTransfer[] stockTransfers, CancellationToken cancellationToken);
        Task<StockTransfer> Delete(string id, CancellationToken cancellationToken);
    }
}
