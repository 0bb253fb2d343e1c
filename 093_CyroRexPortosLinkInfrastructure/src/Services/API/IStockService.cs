/*
 * Asynchronously returns the stocks matching a StockQuery as an array, with cancellation support.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Infrastructure.Services.API
{
    public interface IStockService
    {
        Task<Stock[]> GetAll(StockQuery query, CancellationToken cancellationToken);
    }
}
