/*
 * Asynchronous contract for stock takings: a query-based listing returned as IQueryResult, save,
 * and deletion by string id, which returns the stock taking.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IStockTakingManager
    {
        Task<IQueryResult<StockTaking>> GetAllAsync(StockTakingQuery query, CancellationToken cancellationToken);

        Task<StockTaking> CreateOrUpdateAsync(StockTaking stockTaking, CancellationToken cancellationToken);

        Task<StockTaking> DeleteAsync(string id, CancellationToken cancellationToken);
    }
}
