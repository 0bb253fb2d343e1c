/*
 * Builds a StockTransfer asynchronously, either from a StockTaking or from a Ticket together with
 * a Vat array and UserInfo.
 */
using CyroRex.mPOS.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces
{
    public interface IStockTransferFactory
    {
        Task<StockTransfer> CreateStockTransfer(StockTaking stockTaking, CancellationToken cancellationToken);
        Task<StockTransfer> CreateStockTransfer(Ticket ticket, Vat[] vats, UserInfo userInfo, CancellationToken cancellationToken);
    }
}
