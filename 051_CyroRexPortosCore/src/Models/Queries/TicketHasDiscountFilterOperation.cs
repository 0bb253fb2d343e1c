/*
 * Matches tickets by whether any discount applies, compared against a requested boolean. A
 * discount counts when it is set on the ticket as a whole or appears as a discount-type item with
 * a nonzero total.
 */
using CyroRex.Data.Querying;
using CyroRex.NData.Operations;
using CyroRex.NData;
using System;
using System.Linq;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class TicketHasDiscountFilterOperation : SingleArgumentQueryModelFilterOperation<bool, Ticket>
    {
        public TicketHasDiscountFilterOperation()
            : base()
        {
        }

        public TicketHasDiscountFilterOperation(bool hasDiscount)
            : base(hasDiscount)
        {
        }


        public override string OperationName => "Ticket.HasDiscount";


        public bool HasDiscount
        {
            get { return Arg; }
            set { Arg = value; }
        }


        protected override bool PassesValue(Ticket ticket)
        {
            // A null ticket fails whether HasDiscount is true or false, so it is never counted as
            // having no discount.
            if (ticket == null)
            {
                return false;
            }

            // The ticket-level amount is checked first, and items are scanned only when it is
            // zero. For example, a ticket with a zero ticket-level discount whose only discount
            // item also totals zero counts as having no discount.
            bool hasDiscount =
                !ticket.DiscountPriceIncludingVat.IsZero ||
                ticket.Items.Any(i => i.Type == TicketItemType.Discount && !i.TotalPriceAfterDiscountIncludingVat.IsZero);

            // Equality lets HasDiscount false select tickets without any discount.
            return this.HasDiscount == hasDiscount;
        }
    }
}
