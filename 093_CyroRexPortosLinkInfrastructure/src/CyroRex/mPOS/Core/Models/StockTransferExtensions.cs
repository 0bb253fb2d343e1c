/*
 * Extension helpers for stock transfers. One reads a ticket id from a transfer's Meta lookup. The
 * other maps each StockTransferType value to a fixed localized display label.
 */
using System;

namespace CyroRex.mPOS.Core.Models
{
    public static class StockTransferExtensions
    {
        public static bool TryGetTicketIdFromMeta(this StockTransfer stockTransfer, out string ticketId)
        {
            if (stockTransfer is null)
            {
                throw new ArgumentNullException(nameof(stockTransfer));
            }

            // The out value is cleared first so that it is null when Meta is null. In that case
            // the ?? turns the missing result into false.
            ticketId = null;
            return stockTransfer.Meta?.TryGetValue("ticketId", out ticketId) ?? false;
        }

        public static string GetDescription(this StockTransferType type)
        {
            // Unlisted values fall back to ToString, which gives the member name, or the number
            // for an undefined value.
            return type switch
            {
                StockTransferType.Correction => "Korekcia po inventúre",
                StockTransferType.Income          => "Príjemka",
                StockTransferType.Invoice  => "Faktúra",
                StockTransferType.Outcome         => "Výdajka",
                StockTransferType.Sale             => "Predajka",
                StockTransferType.Transfer        => "Presunka",
                _                                   => type.ToString(),
            };
        }
    }
}
