/*
 * Binds the has-customer operation, with a bool argument over Ticket, to the single-operation
 * filter base. It can be built with a new operation, a given operation, or a filter name and
 * provider.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class TicketHasCustomerQueryModelFilter : SingleOperationQueryModelFilter<TicketHasCustomerFilterOperation, bool, Ticket>
    {
        /// <summary>
        /// The operation built here starts from its parameterless constructor.
        /// </summary>
        public TicketHasCustomerQueryModelFilter()
            : base(new TicketHasCustomerFilterOperation())
        {
        }

        public TicketHasCustomerQueryModelFilter(TicketHasCustomerFilterOperation operation)
            : base(operation)
        {
        }

        public TicketHasCustomerQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        {
        }
    }
}
