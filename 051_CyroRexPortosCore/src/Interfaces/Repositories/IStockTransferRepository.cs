/*
 * Declares asynchronous storage for stock transfers over IQueryableRepository<StockTransfer>,
 * addressed by string id. It covers listing and counting, whole or through StockTransferQuery and
 * StockTransferQueryFilter, get and exists by id, create, single and batch update-or-create, and
 * delete by id.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Interfaces.Repositories
{
    public interface IStockTransferRepository : IQueryableRepository<StockTransfer>
    {
        new Task<StockTransfer[]> GetAll(CancellationToken cancellationToken);
        Task<IQueryResult<StockTransfer>> GetAll(StockTransferQuery query, CancellationToken cancellationToken);

        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(StockTransferQueryFilter filter, CancellationToken cancellationToken);

        Task<StockTransfer> Get(string id, CancellationToken cancellationToken);

        Task<bool> Exists(string id, CancellationToken cancellationToken);

        new Task<StockTransfer> Create(StockTransfer stockTransfer, CancellationToken cancellationToken);

        Task<StockTransfer> UpdateOrCreate(StockTransfer stockTransfer, CancellationToken cancellationToken);
        /// <summary>
        /// Batch overload that takes and returns arrays, next to the single-item UpdateOrCreate
        /// above.
        /// </summary>
        Task<StockTransfer[]> UpdateOrCreate(StockTransfer[] stockTransfers, CancellationToken cancellationToken);
        Task<StockTransfer> Delete(string id, CancellationToken cancellationToken);
    }
}
