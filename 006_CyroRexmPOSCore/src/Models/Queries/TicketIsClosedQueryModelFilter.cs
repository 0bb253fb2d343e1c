/*
 * Lets a ticket query select tickets by their closed state. The operation holds one bool argument
 * and compares it with the ticket's IsClosed flag. The query model filter wraps the operation so a
 * ticket query filter can register it by name through an operation provider.
 */
using CyroRex.NData;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class TicketIsClosedFilterOperation : SingleArgumentQueryModelFilterOperation<bool, Ticket>
    {
        public TicketIsClosedFilterOperation()
        { }

        public TicketIsClosedFilterOperation(bool isClosed)
            : base(isClosed)
        { }

        public override string OperationName => "Ticket.IsClosed";

        public bool IsClosed
        {
            get { return Arg; }
            set { Arg = value; }
        }

        protected override bool PassesValue(Ticket ticket)
        {
            // A null ticket fails for either flag value. Otherwise the flag must equal the
            // ticket's IsClosed, so false selects open tickets.
            return ticket != null && IsClosed == ticket.IsClosed;
        }
    }

    public class TicketIsClosedQueryModelFilter : SingleOperationQueryModelFilter<TicketIsClosedFilterOperation, bool, Ticket>
    {
        public TicketIsClosedQueryModelFilter()
            : base(new TicketIsClosedFilterOperation())
        { }

        public TicketIsClosedQueryModelFilter(TicketIsClosedFilterOperation operation)
            : base(operation)
        { }

        public TicketIsClosedQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        { }
    }
}
