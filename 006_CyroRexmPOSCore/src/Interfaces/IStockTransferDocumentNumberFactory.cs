/*
 * Produces a document number string asynchronously for a stock transfer from the acting principal,
 * the StockTransferType and the transfer's DateTimeOffset.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Security;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces
{
    public interface IStockTransferDocumentNumberFactory
    {
        Task<string> GetDocumentNumberAsync(PortosPrincipal user, StockTransferType type, DateTimeOffset stockTransferDate, CancellationToken cancellationToken);
    }
}
