using System.Linq;
using CyroRex.NData;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    /// <summary>
    /// Matches a ticket by comparing the requested flag with whether the ticket or any of its
    /// lines has a discount rate above zero.
    /// </summary>
    public class TicketHasDiscountFilterOperation : SingleArgumentQueryModelFilterOperation<bool, Ticket>
    {
        public TicketHasDiscountFilterOperation()
        { }

        /// <summary>
        /// True selects tickets with such a line, false selects tickets with none.
        /// </summary>
        public TicketHasDiscountFilterOperation(bool hasDiscount)
            : base(hasDiscount)
        { }

        /// <summary>
        /// Operation key that providers use to look up this operation, so renaming it changes which
        /// operation a provider resolves.
        /// </summary>
        public override string OperationName => "Ticket.HasDiscount";

        public bool HasDiscount
        {
            get { return Arg; }
            set { Arg = value; }
        }

        protected override bool PassesValue(Ticket ticket)
        {
            // A null ticket never passes, whichever flag is set.
            if (ticket == null)
                return false;

            // A ticket with no lines counts only its own rate.
            bool hasDiscount = ticket.DiscountRate > decimal.Zero || ticket.Items
                .Any(i => i.DiscountRate > decimal.Zero);

            return HasDiscount == hasDiscount;
        }
    }

    public class TicketHasDiscountQueryModelFilter : SingleOperationQueryModelFilter<TicketHasDiscountFilterOperation, bool, Ticket>
    {
        public TicketHasDiscountQueryModelFilter()
            : base(new TicketHasDiscountFilterOperation())
        { }

        public TicketHasDiscountQueryModelFilter(TicketHasDiscountFilterOperation operation)
            : base(operation)
        { }

        public TicketHasDiscountQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        { }
    }
}
