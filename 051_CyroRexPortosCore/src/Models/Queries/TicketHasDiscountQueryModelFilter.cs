/*
 * Binds the has-discount operation, with a bool argument over Ticket, to the single-operation
 * filter base. It is built from a new operation, a given operation, or a filter name and provider.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class TicketHasDiscountQueryModelFilter : SingleOperationQueryModelFilter<TicketHasDiscountFilterOperation, bool, Ticket>
    {
        /// <summary>
        /// The operation built here starts from its parameterless constructor.
        /// </summary>
        public TicketHasDiscountQueryModelFilter()
            : base(new TicketHasDiscountFilterOperation())
        {
        }

        public TicketHasDiscountQueryModelFilter(TicketHasDiscountFilterOperation operation)
            : base(operation)
        {
        }

        public TicketHasDiscountQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        {
        }
    }
}
