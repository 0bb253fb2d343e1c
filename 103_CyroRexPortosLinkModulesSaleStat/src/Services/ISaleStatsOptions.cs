/*
 * Describes the filter chosen for a sale statistics run (optional date range, fiscal names and
 * stock transfer types), with a default Filter method that judges one purchase.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.SaleStats.Models;

namespace CyroRex.Portos.Link.Modules.SaleStats.Services
{
    internal interface ISaleStatsOptions
    {
        DateTime? DateFrom { get; }

        DateTime? DateTo { get; }

        IReadOnlyCollection<string>? FiscalNames { get; }

        IReadOnlyCollection<StockTransferType>? Types { get; }

        public bool Filter(PurchaseContext purchaseContext)
        {
            if (purchaseContext is null)
                throw new ArgumentNullException(nameof(purchaseContext));

            // A null or empty FiscalNames accepts every purchase; otherwise the purchase needs a
            // closed ticket whose fiscal name is in the list.
            if (FiscalNames?.Count > 0)
            {
                if (purchaseContext.Ticket?.CloseInfo is null || !FiscalNames.Contains(purchaseContext.Ticket.CloseInfo.FiscalName))
                    return false;
            }

            return true;
        }
    }
}
