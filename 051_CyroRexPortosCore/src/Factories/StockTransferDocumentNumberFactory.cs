/*
 * Produces the next document number for a stock transfer. It loads the numbering scheme for the
 * user and transfer type, asks it for a number for the transfer date, then saves the scheme back
 * through the same service.
 */
using System.Threading.Tasks;
using System.Threading;
using System;
using System.Globalization;

namespace CyroRex.Portos.Core.Factories
{
    using Models;
    using Models.Security;
    using Portos.Core.Interfaces;
    using Resources;
    using Services;

    public sealed class StockTransferDocumentNumberFactory : IStockTransferDocumentNumberFactory
    {
        private readonly IStockTransferNumberingService numberings;

        public StockTransferDocumentNumberFactory(IStockTransferNumberingService stockTransferNumberingService)
        {
            numberings = stockTransferNumberingService ?? throw new ArgumentNullException(nameof(stockTransferNumberingService));
        }

        public async Task<string> GetDocumentNumberAsync(PortosPrincipal user, StockTransferType type, DateTimeOffset stockTransferDate, CancellationToken cancellationToken)
        {
            var numbering = await numberings.Get(user, type, cancellationToken).ConfigureAwait(false);

            // A missing numbering and an inactive one are treated the same way, and neither
            // produces a number.
            if (numbering is null || !numbering.IsActive)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, Messages.StockTransferNumberingNotFoundForTypeFormat, type));
            }

            var number = numbering.CreateNumber(stockTransferDate);

            // This runs only after CreateNumber. It passes CancellationToken.None, so cancelling
            // the caller's token cannot abort the save once a number has been handed out.
            await numberings.UpdateOrCreate(user, numbering, CancellationToken.None).ConfigureAwait(false);

            return number;
        }
    }
}
