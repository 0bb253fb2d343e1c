/*
 * Produces the next document number for a stock transfer. It loads the numbering for the user and
 * transfer type, asks that numbering to create a number for the transfer date, and then stores the
 * numbering back through the same service before returning the number.
 */
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Resources;
using CyroRex.mPOS.Core.Services;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Factories
{
    public sealed class StockTransferDocumentNumberFactory : IStockTransferDocumentNumberFactory
    {
        private readonly IStockTransferNumberingService numberings;

        public StockTransferDocumentNumberFactory(IStockTransferNumberingService stockTransferNumberingService)
        {
            this.numberings = stockTransferNumberingService ?? throw new ArgumentNullException(nameof(stockTransferNumberingService));
        }

        public async Task<String> GetDocumentNumberAsync(PortosPrincipal user, StockTransferType type, DateTimeOffset stockTransferDate, CancellationToken cancellationToken)
        {
            var numbering = await this.numberings.Get(user, type, cancellationToken).ConfigureAwait(false);
            // A missing numbering and an inactive numbering are handled the same way: no number is
            // created and nothing is saved.
            if (numbering is null || numbering.IsActive is false)
            {
                throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, Messages.StockTransferNumberingNotFoundForTypeFormat, type));
            }

            var number = numbering.CreateNumber(stockTransferDate);
            // Saved with CancellationToken.None, so once a number has been created, the caller's
            // token cannot cancel the write that follows.
            await this.numberings.UpdateOrCreate(user, numbering, CancellationToken.None).ConfigureAwait(false);
            return number;
        }
    }
}
