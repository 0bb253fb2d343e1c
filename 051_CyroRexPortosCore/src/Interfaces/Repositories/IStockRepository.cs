/*
 * Declares asynchronous storage for stocks over IQueryableRepository<Stock>, addressed by name. It
 * covers listing and counting, whole or through StockQuery and StockQueryFilter, plus lookup and
 * existence by name, and create, update-or-create and delete by name.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Interfaces.Repositories
{
    public interface IStockRepository : IQueryableRepository<Stock>
    {
        new Task<Stock[]> GetAll(CancellationToken cancellationToken);
        Task<IQueryResult<Stock>> GetAll(StockQuery query, CancellationToken cancellationToken);

        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(StockQueryFilter filter, CancellationToken cancellationToken);

        Task<Stock> GetByName(string name, CancellationToken cancellationToken);
        Task<bool> ExistsByName(string name, CancellationToken cancellationToken);

        /// <summary>
        /// Redeclared with new, so it hides any inherited Create of the same signature for callers
        /// typed as IStockRepository.
        /// </summary>
        new Task<Stock> Create(Stock stock, CancellationToken cancellationToken);

        Task<Stock> UpdateOrCreate(Stock stock, CancellationToken cancellationToken);
        Task<Stock> DeleteByName(string name, CancellationToken cancellationToken);
    }
}
