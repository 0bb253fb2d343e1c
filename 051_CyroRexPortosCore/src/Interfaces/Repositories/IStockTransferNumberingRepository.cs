/*
 * Declares asynchronous storage for stock transfer numberings over
 * IQueryableRepository<StockTransferNumbering>, addressed by string id. It covers listing and
 * counting, whole or through a query or filter, get and exists by id, a lookup by
 * StockTransferType, and create, update-or-create and delete by id.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Interfaces.Repositories
{
    public interface IStockTransferNumberingRepository : IQueryableRepository<StockTransferNumbering>
    {
        new Task<StockTransferNumbering[]> GetAll(CancellationToken cancellationToken);
        Task<IQueryResult<StockTransferNumbering>> GetAll(StockTransferNumberingQuery query, CancellationToken cancellationToken);

        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(StockTransferNumberingQueryFilter filter, CancellationToken cancellationToken);

        Task<StockTransferNumbering> Get(string id, CancellationToken cancellationToken);

        /// <summary>
        /// A second way in besides the id: it selects the numbering by StockTransferType and
        /// returns a single StockTransferNumbering rather than an array.
        /// </summary>
        Task<StockTransferNumbering> GetByType(StockTransferType type, CancellationToken cancellationToken);

        Task<bool> Exists(string id, CancellationToken cancellationToken);

        new Task<StockTransferNumbering> Create(StockTransferNumbering stockTransferNumbering, CancellationToken cancellationToken);

        Task<StockTransferNumbering> UpdateOrCreate(StockTransferNumbering stockTransferNumbering, CancellationToken cancellationToken);
        Task<StockTransferNumbering> Delete(string id, CancellationToken cancellationToken);
    }
}
