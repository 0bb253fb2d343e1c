/*
 * Binds the returned-item operation, with a bool argument over Ticket, to the single-operation
 * filter base. It can be built with a new operation, a given operation, or a filter name and
 * provider passed on to the base.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class TicketHasReturnedItemQueryModelFilter : SingleOperationQueryModelFilter<TicketHasReturnedItemFilterOperation, bool, Ticket>
    {
        /// <summary>
        /// The operation built here starts from its parameterless constructor.
        /// </summary>
        public TicketHasReturnedItemQueryModelFilter()
            : base(new TicketHasReturnedItemFilterOperation())
        {
        }

        public TicketHasReturnedItemQueryModelFilter(TicketHasReturnedItemFilterOperation operation)
            : base(operation)
        {
        }

        public TicketHasReturnedItemQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        {
        }
    }
}
