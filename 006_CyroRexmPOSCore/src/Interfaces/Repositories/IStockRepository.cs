/*
 * Declares the asynchronous contract for Stock records, addressed by name. Every member returns a
 * Task and takes a CancellationToken. Listing and counting come both unrestricted and through a
 * StockQuery or StockQueryFilter.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IStockRepository : IQueryableRepository<Stock>
    {
        Task<Stock[]> GetAll(CancellationToken cancellationToken);
        Task<CyroRex.Data.Querying.IQueryResult<Stock>> GetAll(StockQuery query, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(StockQueryFilter filter, CancellationToken cancellationToken);
        /// <summary>
        /// Lookup, existence check and delete all take the stock name as key.
        /// </summary>
        Task<Stock> GetByName(string name, CancellationToken cancellationToken);
        Task<bool> ExistsByName(string name, CancellationToken cancellationToken);
        Task<Stock> Create(Stock stock, CancellationToken cancellationToken);
        Task<Stock> UpdateOrCreate(Stock stock, CancellationToken cancellationToken);
        Task<Stock> DeleteByName(string name, CancellationToken cancellationToken);
    }
}
