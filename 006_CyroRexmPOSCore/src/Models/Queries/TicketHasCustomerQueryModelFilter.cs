/*
 * Lets a ticket query select tickets by whether they have a customer. The operation holds one bool
 * argument and compares it with the ticket's own HasCustomer flag. The query model filter wraps
 * that operation so a ticket query filter can register it, either around a ready operation or by
 * name through an operation provider.
 */
using CyroRex.NData;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class TicketHasCustomerFilterOperation : SingleArgumentQueryModelFilterOperation<bool, Ticket>
    {
        public TicketHasCustomerFilterOperation()
        { }

        public TicketHasCustomerFilterOperation(bool hasCustomer)
            : base(hasCustomer)
        { }

        public override string OperationName => "Ticket.HasCustomer";

        public bool HasCustomer
        {
            get { return Arg; }
            set { Arg = value; }
        }

        protected override bool PassesValue(Ticket ticket)
        {
            // This tests equality, not truth, so with the argument set to false only tickets
            // without a customer pass.
            return HasCustomer == ticket.HasCustomer;
        }
    }

    public class TicketHasCustomerQueryModelFilter : SingleOperationQueryModelFilter<TicketHasCustomerFilterOperation, bool, Ticket>
    {
        public TicketHasCustomerQueryModelFilter()
            : base(new TicketHasCustomerFilterOperation())
        { }

        public TicketHasCustomerQueryModelFilter(TicketHasCustomerFilterOperation operation)
            : base(operation)
        { }

        public TicketHasCustomerQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        { }
    }
}
