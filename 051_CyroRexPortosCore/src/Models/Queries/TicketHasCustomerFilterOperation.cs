/*
 * Matches tickets whose customer flag equals a requested boolean. Setting HasCustomer to false
 * selects tickets without a customer rather than turning the filter off.
 */
using CyroRex.Data.Querying;
using CyroRex.NData.Operations;
using CyroRex.NData;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class TicketHasCustomerFilterOperation : SingleArgumentQueryModelFilterOperation<bool, Ticket>
    {
        public TicketHasCustomerFilterOperation()
            : base()
        {
        }

        public TicketHasCustomerFilterOperation(bool hasCustomer)
            : base(hasCustomer)
        {
        }


        public override string OperationName => "Ticket.HasCustomer";


        public bool HasCustomer
        {
            get { return Arg; }
            set { Arg = value; }
        }


        protected override bool PassesValue(Ticket ticket)
        {
            // This is a plain equality test, so true and false are both real selections. The
            // ticket is dereferenced without a prior check.
            return this.HasCustomer == ticket.HasCustomer;
        }
    }
}
