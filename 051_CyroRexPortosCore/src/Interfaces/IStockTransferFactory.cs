/*
 * Builds StockTransfer instances asynchronously from one of two sources: a StockTaking, or a
 * Ticket together with a Vat array and UserInfo.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;


namespace CyroRex.Portos.Core.Interfaces
{
  public interface IStockTransferFactory
  {
    Task<StockTransfer> CreateStockTransfer(StockTaking stockTaking, CancellationToken cancellationToken);
    Task<StockTransfer> CreateStockTransfer(Ticket ticket, Vat[] vats, UserInfo userInfo, CancellationToken cancellationToken);
  }
}
