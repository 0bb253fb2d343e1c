/*
 * Binds the device-name operation, which uses a string-array argument over Ticket, to the
 * single-operation filter base. The constructors supply either a new operation, a prepared
 * operation, or a filter name with a provider.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class TicketDeviceNameQueryModelFilter : SingleOperationQueryModelFilter<TicketDeviceNameFilterOperation, string[], Ticket>
    {
        /// <summary>
        /// Creates its own operation, so DeviceNames holds whatever the operation's parameterless
        /// constructor leaves in it.
        /// </summary>
        public TicketDeviceNameQueryModelFilter()
            : base(new TicketDeviceNameFilterOperation())
        {
        }

        public TicketDeviceNameQueryModelFilter(TicketDeviceNameFilterOperation operation)
            : base(operation)
        {
        }

        /// <summary>
        /// Leaves the choice of operation to the base, using the filter name and provider.
        /// </summary>
        public TicketDeviceNameQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        {
        }
    }
}
