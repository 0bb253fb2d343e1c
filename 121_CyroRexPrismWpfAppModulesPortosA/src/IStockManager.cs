/*
 * Asynchronous contract for stocks: a query-based listing, a full read-only list, save, and
 * deletion by stock name.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IStockManager
    {
        Task<IQueryResult<Stock>> GetAllAsync(StockQuery query, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the query overload, this one returns a plain read-only list rather than
        /// IQueryResult.
        /// </summary>
        Task<IReadOnlyList<Stock>> GetAllAsync(CancellationToken token);

        Task<Stock> CreateOrUpdateAsync(Stock stock, CancellationToken cancellationToken);

        Task<Stock> DeleteByNameAsync(string stockName, CancellationToken cancellationToken);
    }
}
