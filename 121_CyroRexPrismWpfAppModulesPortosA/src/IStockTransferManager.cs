/*
 * Asynchronous contract for stock transfers: a query-based listing returned as IQueryResult, save,
 * and deletion by string id, which returns the transfer.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IStockTransferManager
    {
        Task<IQueryResult<StockTransfer>> GetAllAsync(StockTransferQuery query, CancellationToken cancellationToken);

        Task<StockTransfer> CreateOrUpdateAsync(StockTransfer stockTransfer, CancellationToken cancellationToken);

        Task<StockTransfer> DeleteAsync(string id, CancellationToken cancellationToken);
    }
}
