/*
 * Matches tickets by whether any item has a negative total after discount, including VAT, compared
 * against a requested boolean. A null ticket never matches, and a ticket with no items counts as
 * having no negative item.
 */
using CyroRex.Data.Querying;
using CyroRex.NData.Operations;
using CyroRex.NData;
using System.Linq;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class TicketHasNegativeItemFilterOperation : SingleArgumentQueryModelFilterOperation<bool, Ticket>
    {
        public TicketHasNegativeItemFilterOperation()
            : base()
        {
        }

        public TicketHasNegativeItemFilterOperation(bool hasNegativeItem)
            : base(hasNegativeItem)
        {
        }


        public override string OperationName => "Ticket.HasNegativeItem";


        public bool HasNegativeItem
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
        
            // Only each item's total after discount, including VAT, is tested. A zero total is not
            // negative, and an empty item list gives false.
            bool hasNegativeItem = ticket.Items.Any(i => i.TotalPriceAfterDiscountIncludingVat.IsNegative);

            // Equality lets HasNegativeItem false select tickets whose items are all zero or
            // positive.
            return this.HasNegativeItem == hasNegativeItem;
        }
    }
}
