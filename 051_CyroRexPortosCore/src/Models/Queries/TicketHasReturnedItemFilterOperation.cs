/*
 * Matches tickets by whether any item has the Returned item type, compared against a requested
 * boolean. A null ticket never matches, and a ticket with no items counts as having no returned
 * item.
 */
using CyroRex.Data.Querying;
using CyroRex.NData.Operations;
using CyroRex.NData;
using System;
using System.Linq;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class TicketHasReturnedItemFilterOperation : SingleArgumentQueryModelFilterOperation<bool, Ticket>
    {
        public TicketHasReturnedItemFilterOperation()
            : base()
        {
        }

        public TicketHasReturnedItemFilterOperation(bool hasReturnedItem)
            : base(hasReturnedItem)
        {
        }


        public override string OperationName => "Ticket.HasReturnedItem";


        public bool HasReturnedItem
        {
            get { return Arg; }
            set { Arg = value; }
        }


        protected override bool PassesValue(Ticket ticket)
        {
            // A null ticket fails for both true and false requests.
            if (ticket == null)
            {
                return false;
            }

            // Only the item type is checked; amounts play no part. Any stops at the first returned
            // item.
            bool hasReturnedItem = ticket.Items.Any(i => i.Type == TicketItemType.Returned);

            // Equality lets HasReturnedItem false select tickets that contain no returned items.
            return this.HasReturnedItem == hasReturnedItem;
        }
    }
}
