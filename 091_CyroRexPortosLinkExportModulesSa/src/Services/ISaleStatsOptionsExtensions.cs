/*
 * Decides whether a purchase passes the options' fiscal filter. When fiscal names are null or
 * empty, every purchase passes. Otherwise a purchase passes only if its ticket and close info
 * exist and the close info's fiscal name is listed; names {A} reject tickets closed on B or
 * unclosed tickets.
 */
using CyroRex.Portos.Link.ExportModules.SaleStats.Models;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Services;

internal static class ISaleStatsOptionsExtensions
{
    public static bool Filter(this ISaleStatsOptions self, PurchaseContext purchaseContext)
    {
        if (self is null)
        {
            throw new ArgumentNullException(nameof(self));
        }

        if (purchaseContext is null)
        {
            throw new ArgumentNullException(nameof(purchaseContext));
        }

        if (self.FiscalNames?.Count > 0)
        {
            if (purchaseContext.Ticket == null || purchaseContext.Ticket.CloseInfo == null
                || !self.FiscalNames.Contains(purchaseContext.Ticket.CloseInfo.FiscalName))
            {
                return false;
            }
        }

        return true;
    }
}
