/*
 * Declares the asynchronous contract for StockTransferNumbering records. Each member returns a
 * Task and takes a CancellationToken. Records can be reached by string id or by StockTransferType.
 * Query and filter overloads narrow listing and counting.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IStockTransferNumberingRepository : IQueryableRepository<StockTransferNumbering>
    {
        Task<StockTransferNumbering[]> GetAll(CancellationToken cancellationToken);
        Task<CyroRex.Data.Querying.IQueryResult<StockTransferNumbering>> GetAll(StockTransferNumberingQuery query, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(StockTransferNumberingQueryFilter filter, CancellationToken cancellationToken);
        Task<StockTransferNumbering> Get(string id, CancellationToken cancellationToken);
        /// <summary>
        /// GetByType looks up a record by StockTransferType instead of by id. Exists and Delete
        /// accept only the string id.
        /// </summary>
        Task<StockTransferNumbering> GetByType(StockTransferType type, CancellationToken cancellationToken);
        Task<bool> Exists(string id, CancellationToken cancellationToken);
        Task<StockTransferNumbering> Create(StockTransferNumbering stockTransferNumbering, CancellationToken cancellationToken);
        Task<StockTransferNumbering> UpdateOrCreate(StockTransferNumbering stockTransferNumbering, CancellationToken cancellationToken);
        Task<StockTransferNumbering> Delete(string id, CancellationToken cancellationToken);
    }
}
