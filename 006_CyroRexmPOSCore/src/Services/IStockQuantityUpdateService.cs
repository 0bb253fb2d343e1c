using AutoMapper;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models.Deltas;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Services {
    /// <summary>
    /// Declares one operation: apply a StockTransferDelta asynchronously and return a Plu array. It
    /// takes no PortosPrincipal.
    /// </summary>
    public interface IStockQuantityUpdateService {
        Task<Models.Plu[]> ApplyAsync(StockTransferDelta stockTransferDelta, CancellationToken cancellationToken);
    }
}
