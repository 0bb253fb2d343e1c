/*
 * Binds the negative-item operation, with a bool argument over Ticket, to the single-operation
 * filter base. It can be built with a new operation, a given operation, or a filter name and
 * provider passed on to the base.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class TicketHasNegativeItemQueryModelFilter : SingleOperationQueryModelFilter<TicketHasNegativeItemFilterOperation, bool, Ticket>
    {
        /// <summary>
        /// The operation built here starts from its parameterless constructor.
        /// </summary>
        public TicketHasNegativeItemQueryModelFilter()
            : base(new TicketHasNegativeItemFilterOperation())
        {
        }

        public TicketHasNegativeItemQueryModelFilter(TicketHasNegativeItemFilterOperation operation)
            : base(operation)
        {
        }

        public TicketHasNegativeItemQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        {
        }
    }
}
