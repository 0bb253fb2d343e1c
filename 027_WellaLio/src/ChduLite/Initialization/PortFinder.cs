/*
 * Picks, by exact name match, the serial port descriptor that was configured at construction.
 */
#nullable enable
namespace ChduLite.Initialization
{
    using System.Collections.Generic;
    using System.Linq;
    using App.Transport;
    using CommunityToolkit.Diagnostics;
    using Messages;

    internal sealed class PortFinder : IPortFinder
    {
        private readonly string portName;

        public PortFinder(string portName)
        {
            // An empty or blank name is rejected here, so FindPort never searches for one.
            Guard.IsNotNullOrWhiteSpace(portName, Strings.pf());
            this.portName = portName;
        }

        public string PortName => portName;

        public PortDescriptor FindPort(IEnumerable<PortDescriptor> ports)
        {
            // Comparison is ordinal and case-sensitive; the first match wins, and no match,
            // including an empty sequence, throws.
            return ports.FirstOrDefault(p => p.PortName == PortName)
                ?? throw new CyroRex.SerialTransport.DeviceNotFoundException(PortName);
        }
    }
}
