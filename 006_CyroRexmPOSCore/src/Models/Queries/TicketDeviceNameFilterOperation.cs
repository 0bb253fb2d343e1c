using System;
using System.Linq;
using CyroRex.NData.Operations;

namespace CyroRex.mPOS.Core.Models.Queries
{
    /// <summary>
    /// Represents the device name query filter operation on a <see cref="Ticket"/>.
    /// </summary>
    public class TicketDeviceNameFilterOperation : SingleArgumentQueryModelFilterOperation<string[], Ticket>
    {
        /// <summary>
        /// Creates a new instance of <see cref="TicketDeviceNameFilterOperation"/>.
        /// </summary>
        public TicketDeviceNameFilterOperation()
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="TicketDeviceNameFilterOperation"/>.
        /// </summary>
        /// <param name="deviceNames">The device names the Ticket item's <see cref="Ticket.OriginDeviceName"/> is compared with.</param>
        public TicketDeviceNameFilterOperation(string[] deviceNames) : base(deviceNames)
        {
        }

        /// <summary>
        /// This string identifies the operation, so renaming it affects how the operation is
        /// selected.
        /// </summary>
        public override string OperationName => "Ticket.DeviceName";

        /// <summary>
        /// A collection of POS device names <see cref="Ticket.OriginDeviceName"/> and <see cref="TicketCloseInfo.DeviceName"/> this filter operation will be performed against.
        /// </summary>
        public string[] DeviceNames
        {
            get => Arg;
            set => Arg = value;
        }

        /// <summary>
        /// Returns true if the value of <see cref="Ticket.OriginDeviceName"/> or CloseInfo.DeviceName matches the <see cref="DeviceNames"/>.
        /// Otherwise returns false.
        /// </summary>
        /// <param name="ticket">A <see cref="Ticket"/> model.</param>
        protected override bool PassesValue(Ticket ticket)
        {
            // Unlike the stock transfer operations, a null ticket throws instead of simply failing
            // to match.
            if (ticket is null)
                throw new ArgumentNullException(nameof(ticket));

            // A null name list means no filtering, so every ticket passes. An empty array passes
            // no ticket.
            if (DeviceNames is null)
                return true;

            // The origin device names are checked first. The close device name is tried only when
            // CloseInfo exists, which avoids dereferencing a ticket that has no close information.
            // Comparison is ordinal and ignores case, so "Pos1" matches "POS1".
            return DeviceNames.Any(deviceName =>
                string.Equals(ticket.OriginDeviceName, deviceName, StringComparison.OrdinalIgnoreCase)) ||
                (ticket.CloseInfo != null && DeviceNames.Any(deviceName => string.Equals(ticket.CloseInfo.DeviceName, deviceName, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
