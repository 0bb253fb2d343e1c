/*
 * Builds the list of purchase contexts by matching each stock transfer to the ticket named in its
 * meta.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal sealed class PurchaseContextCollection : List<PurchaseContext>
{
    public PurchaseContextCollection(IEnumerable<PurchaseContext> items)
        : base(items) { }


    public static PurchaseContextCollection Create(IEnumerable<StockTransfer> stockTransfers, IEnumerable<Ticket> tickets)
    {
        if (stockTransfers is null)
        {
            throw new ArgumentNullException(nameof(stockTransfers));
        }

        if (tickets is null)
        {
            throw new ArgumentNullException(nameof(tickets));
        }

        // Select is lazy, but the List base constructor enumerates it at once, so every lookup
        // runs inside Create. A transfer with no ticket id gets a null ticket, while an id with no
        // matching ticket makes First throw InvalidOperationException.
        var items = stockTransfers.Select(stockTransfer =>
        {
            if (!stockTransfer.TryGetTicketIdFromMeta(out var ticketId) || ticketId is null)
            {
                return new PurchaseContext(stockTransfer, null);
            }

            var ticket = tickets.First(i => i.Id == ticketId);
            return new PurchaseContext(stockTransfer, ticket);
        });
        return new PurchaseContextCollection(items);
    }
}
