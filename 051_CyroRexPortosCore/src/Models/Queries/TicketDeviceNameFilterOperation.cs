/*
 * Matches tickets against a list of device names. A ticket passes when its origin device or, once
 * it has close information, its closing device equals any listed name, ignoring case. A null list
 * turns the filter off, and an empty list matches nothing.
 */
using CyroRex.Data.Querying;
using CyroRex.NData.Operations;
using CyroRex.NData;
using System;
using System.Linq;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class TicketDeviceNameFilterOperation : SingleArgumentQueryModelFilterOperation<string[], Ticket>
    {
        public TicketDeviceNameFilterOperation()
            : base()
        {
        }

        public TicketDeviceNameFilterOperation(string[] deviceNames)
            : base(deviceNames)
        {
        }


        public override string OperationName => "Ticket.DeviceName";


        public string[] DeviceNames
        {
            get { return Arg; }
            set { Arg = value; }
        }


        protected override bool PassesValue(Ticket ticket)
        {
            // Unlike the other ticket operations here, a null ticket throws instead of failing the
            // check.
            if (ticket == null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }

            // Reads the argument once, so both comparisons below use the same array.
            var deviceNames = DeviceNames;

            // A null list means no device restriction, so every ticket passes.
            if (deviceNames == null)
            {
                return true;
            }

            // The comparison is ordinal and ignores case, so "till1" matches "TILL1". An empty
            // array makes Any false here and below.
            if (deviceNames.Any(deviceName => string.Equals(ticket.OriginDeviceName, deviceName, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }

            // CloseInfo is checked first, so tickets that have not been closed are matched by
            // origin device only.
            if (ticket.CloseInfo != null && deviceNames.Any(deviceName => string.Equals(ticket.CloseInfo.DeviceName, deviceName, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }

            return false;
        }
    }
}
