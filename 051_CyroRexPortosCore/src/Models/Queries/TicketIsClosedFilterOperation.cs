/*
 * Matches tickets whose closed state equals a requested boolean, so false selects open tickets and
 * true selects closed ones.
 */
using CyroRex.Data.Querying;
using CyroRex.NData.Operations;
using CyroRex.NData;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class TicketIsClosedFilterOperation : SingleArgumentQueryModelFilterOperation<bool, Ticket>
    {
        public TicketIsClosedFilterOperation()
            : base()
        {
        }

        public TicketIsClosedFilterOperation(bool isClosed)
            : base(isClosed)
        {
        }


        public override string OperationName => "Ticket.IsClosed";


        public bool IsClosed
        {
            get { return Arg; }
            set { Arg = value; }
        }


        protected override bool PassesValue(Ticket ticket)
        {
            // The null test comes first, which keeps a missing ticket from being treated as open
            // when IsClosed is false.
            return ticket != null && this.IsClosed == ticket.IsClosed;
        }
    }
}
