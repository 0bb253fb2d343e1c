/*
 * Pairs each stock transfer with the ticket its metadata refers to, if any. Create walks the
 * transfers in order and resolves a ticket ID from each transfer's metadata against the supplied
 * tickets. It builds one PurchaseContext per transfer, and the constructor rejects a ticket whose
 * ID contradicts the transfer's metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
    internal sealed class PurchaseContext
    {
        public PurchaseContext(StockTransfer stockTransfer, Ticket ticket)
        {
            StockTransfer = stockTransfer ?? throw new ArgumentNullException(nameof(stockTransfer));
            Ticket = ticket;

            // A null ticket is accepted, and so is a transfer whose metadata carries no ticket ID.
            // Only a ticket ID that is present in the metadata and differs from the ticket's own
            // is rejected.
            if (ticket is not null && stockTransfer.TryGetTicketIdFromMeta(out var ticketId) && ticket.Id != ticketId)
            {
                throw new ArgumentException("Purchase context cannot contain non-matching stock transfer and ticket.", nameof(ticket));
            }
        }

        public StockTransfer StockTransfer { get; }

        public Ticket Ticket { get; }
    }

    internal sealed class PurchaseContextCollection : List<PurchaseContext>
    {
        public PurchaseContextCollection(IEnumerable<PurchaseContext> items)
            : base(items)
        {
        }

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

            var purchaseContexts = new List<PurchaseContext>();

            foreach (var stockTransfer in stockTransfers)
            {
                string ticketId;
                Ticket ticket = null;

                if (stockTransfer.TryGetTicketIdFromMeta(out ticketId) && ticketId != null)
                {
                    // First throws InvalidOperationException when the referenced ticket is absent.
                    // The tickets sequence is enumerated again for each transfer that names a
                    // ticket.
                    ticket = tickets.First(i => i.Id == ticketId);
                }

                purchaseContexts.Add(new PurchaseContext(stockTransfer, ticket));
            }

            return new PurchaseContextCollection(purchaseContexts);
        }

    }

}
