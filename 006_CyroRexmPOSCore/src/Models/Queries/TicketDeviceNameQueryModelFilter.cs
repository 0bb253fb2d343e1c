using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    /// <summary>
    /// Represents the POS device name filtering on a <see cref="Ticket"/> collection.
    /// </summary>
    public class TicketDeviceNameQueryModelFilter : SingleOperationQueryModelFilter<TicketDeviceNameFilterOperation, string[], Ticket>
    {
        /// <summary>
        /// Creates a new instance of <see cref="TicketDeviceNameQueryModelFilter"/>.
        /// </summary>
        public TicketDeviceNameQueryModelFilter() : base(new TicketDeviceNameFilterOperation())
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="TicketDeviceNameQueryModelFilter"/>.
        /// </summary>
        /// <param name="operation"><see cref="TicketDeviceNameFilterOperation"/> to use for filtering.</param>
        public TicketDeviceNameQueryModelFilter(TicketDeviceNameFilterOperation operation) : base(operation)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="TicketDeviceNameQueryModelFilter"/>.
        /// </summary>
        /// <param name="filterName">
        /// The name of this filter instance.
        /// This name will be used implicitly by filter users. (I.e. - FilterOperation can be selected implicitly).
        /// </param>
        /// <param name="operationProvider">The operation provider to use for filter operation selection.</param>
        public TicketDeviceNameQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        {
        }
    }
}
