/*
 * Contract that asynchronously yields a stock transfer document number string from the user, the
 * StockTransferType and the transfer date.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Security;


namespace CyroRex.Portos.Core.Interfaces
{
  public interface IStockTransferDocumentNumberFactory
  {
    Task<string> GetDocumentNumberAsync(PortosPrincipal user, StockTransferType type, DateTimeOffset stockTransferDate, CancellationToken cancellationToken);
  }
}
