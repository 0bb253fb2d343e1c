/*
 * Selects tickets by whether any of their lines has a quantity below zero. The operation compares
 * its bool argument with that computed fact, and the query model filter wraps the operation so a
 * ticket query filter can register it by name.
 */
using System.Linq;
using CyroRex.NData;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class TicketHasReturnedItemFilterOperation : SingleArgumentQueryModelFilterOperation<bool, Ticket>
    {
        public TicketHasReturnedItemFilterOperation()
        { }

        public TicketHasReturnedItemFilterOperation(bool hasReturnedItem)
            : base(hasReturnedItem)
        { }

        public override string OperationName => "Ticket.HasReturnedItem";

        public bool HasReturnedItem
        {
            get { return Arg; }
            set { Arg = value; }
        }

        protected override bool PassesValue(Ticket ticket)
        {
            // A null ticket fails for either flag value.
            if (ticket == null)
                return false;

            // Only quantities strictly below zero count, so a zero quantity or an empty item list
            // gives false. Example: quantities 1 and -1 give true, so that ticket passes only when
            // HasReturnedItem is true.
            bool hasReturnedItem = ticket.Items
                .Any(i => i.Quantity.Amount < decimal.Zero);

            return HasReturnedItem == hasReturnedItem;
        }
    }

    public class TicketHasReturnedItemQueryModelFilter : SingleOperationQueryModelFilter<TicketHasReturnedItemFilterOperation, bool, Ticket>
    {
        public TicketHasReturnedItemQueryModelFilter()
            : base(new TicketHasReturnedItemFilterOperation())
        { }

        public TicketHasReturnedItemQueryModelFilter(TicketHasReturnedItemFilterOperation operation)
            : base(operation)
        { }

        public TicketHasReturnedItemQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        { }
    }
}
