/*
 * Declares the asynchronous contract for StockTaking records, addressed by a string id. Each
 * member returns a Task and takes a CancellationToken. GetAll and Count also accept a
 * StockTakingQuery or StockTakingQueryFilter to narrow the result.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IStockTakingRepository : IQueryableRepository<StockTaking>
    {
        Task<StockTaking[]> GetAll(CancellationToken cancellationToken);
        Task<CyroRex.Data.Querying.IQueryResult<StockTaking>> GetAll(StockTakingQuery query, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(StockTakingQueryFilter filter, CancellationToken cancellationToken);
        Task<StockTaking> Get(string id, CancellationToken cancellationToken);
        Task<bool> Exists(string id, CancellationToken cancellationToken);
        /// <summary>
        /// Create and UpdateOrCreate take a whole StockTaking, while Delete takes only its id.
        /// </summary>
        Task<StockTaking> Create(StockTaking stockTaking, CancellationToken cancellationToken);
        Task<StockTaking> UpdateOrCreate(StockTaking stockTaking, CancellationToken cancellationToken);
        Task<StockTaking> Delete(string id, CancellationToken cancellationToken);
    }
}
