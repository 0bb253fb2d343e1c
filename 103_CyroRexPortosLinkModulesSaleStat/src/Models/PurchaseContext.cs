/*
 * Pairs a stock transfer with its optional ticket. The constructor rejects a ticket whose Id
 * differs from the ticket id stored in the transfer's meta, but accepts any ticket when the meta
 * holds none.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal sealed class PurchaseContext
{
    public PurchaseContext(StockTransfer stockTransfer, Ticket? ticket)
    {
        StockTransfer = stockTransfer ?? throw new ArgumentNullException(nameof(stockTransfer));
        Ticket = ticket;

        if (ticket is not null && stockTransfer.TryGetTicketIdFromMeta(out var ticketId))
        {
            if (ticket.Id != ticketId)
            {
                throw new ArgumentException("Purchase context cannot contain non-matching stock transfer and ticket.", nameof(ticket));
            }
        }
    }

    public StockTransfer StockTransfer { get; }

    public Ticket? Ticket { get; }
}
