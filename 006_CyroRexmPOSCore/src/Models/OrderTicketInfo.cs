/*
 * Immutable summary of a ticket's id, name, location, purchase type and customer. It can be built
 * from a Ticket or from separate values, and both paths pass the same checks.
 */
using System;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class OrderTicketInfo
    {
        /// <summary>
        /// A null ticket throws NullReferenceException when ticket.Id is read, before the checks
        /// below. Customer goes through its DeepClone, while the other values are taken as they
        /// are.
        /// </summary>
        public OrderTicketInfo(Ticket ticket)
            : this(ticket.Id, ticket.Name, ticket.Location, ticket.PurchaseType, ticket.Customer?.DeepClone())
        {
        }

        public OrderTicketInfo(string ticketId, string ticketName, TicketLocation? ticketLocation, PurchaseType purchaseType, CustomerInfo? customer)
        {
            // An empty string also throws ArgumentNullException, not only null.
            if (string.IsNullOrEmpty(ticketId))
            {
                throw new ArgumentNullException(nameof(ticketId));
            }

            if (string.IsNullOrEmpty(ticketName))
            {
                throw new ArgumentNullException(nameof(ticketName));
            }

            Id = ticketId;
            Name = ticketName;
            Location = ticketLocation;
            PurchaseType = purchaseType;
            Customer = customer;
        }

        public string Id { get; }

        public string Name { get; }

        public TicketLocation? Location { get; }

        public PurchaseType PurchaseType { get; }

        public CustomerInfo? Customer { get; }
    }
}
