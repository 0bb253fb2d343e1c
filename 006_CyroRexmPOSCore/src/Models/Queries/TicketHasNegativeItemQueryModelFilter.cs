/*
 * Selects tickets by whether any of their lines has a gross unit price below zero. The operation
 * compares its bool argument with that computed fact, and the query model filter wraps the
 * operation so a ticket query filter can register it by name.
 */
using System.Linq;
using CyroRex.NData;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class TicketHasNegativeItemFilterOperation : SingleArgumentQueryModelFilterOperation<bool, Ticket>
    {
        public TicketHasNegativeItemFilterOperation()
        { }

        public TicketHasNegativeItemFilterOperation(bool hasNegativeItem)
            : base(hasNegativeItem)
        { }

        public override string OperationName => "Ticket.HasNegativeItem";

        public bool HasNegativeItem
        {
            get { return Arg; }
            set { Arg = value; }
        }

        protected override bool PassesValue(Ticket ticket)
        {
            // A null ticket fails whatever the requested flag is.
            if (ticket == null)
                return false;

            // Any stops at the first line priced below zero, and a zero price does not count. A
            // ticket with no lines counts as having none, so it passes only when the flag is
            // false. Example: prices 5 and -2 give true, so that ticket passes only with
            // HasNegativeItem set.
            bool hasNegativeItem = ticket.Items
                .Any(i => i.UnitPriceBrutto.Amount < decimal.Zero);

            return HasNegativeItem == hasNegativeItem;
        }
    }

    public class TicketHasNegativeItemQueryModelFilter : SingleOperationQueryModelFilter<TicketHasNegativeItemFilterOperation, bool, Ticket>
    {
        public TicketHasNegativeItemQueryModelFilter()
            : base(new TicketHasNegativeItemFilterOperation())
        { }

        public TicketHasNegativeItemQueryModelFilter(TicketHasNegativeItemFilterOperation operation)
            : base(operation)
        { }

        public TicketHasNegativeItemQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        { }
    }
}
