/*
 * Picks one USB device from a candidate list. A device must match the vendor ID and one of the
 * allowed product IDs, and the port name too when one is set. More than one match raises
 * AmbiguousStorageException, and no match raises DeviceNotFoundException with the port name.
 */
#nullable enable
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using App.Transport;
using Messages;

namespace LicenseVerification {
    internal class SerialPortFilter: CollectionExtensions.DeviceSelector {
        private readonly int vendorId;
        private readonly IImmutableSet<int> productIds;
        private readonly string? portName;
        public SerialPortFilter(string? portName, int vendorId, params int[] productIds) {
            this.vendorId = vendorId;
            // Duplicate product IDs collapse into one entry. Passing no product IDs gives an empty
            // set, so no device can match.
            this.productIds = ImmutableHashSet.ToImmutableHashSet(productIds);
            this.portName = portName;
        }
        public int VendorId => vendorId;
        public IImmutableSet<int> ProductIds => productIds;
        public override string? PortName {
            get => portName;
        }
        public override UsbDeviceInfo FindDevice(IEnumerable<UsbDeviceInfo> t) {
            var fiw = t.Where(MatchesDevice);
            // A null or empty port name skips this filter, so any port is accepted.
            if (!string.IsNullOrEmpty(PortName)) fiw = fiw.Where(MatchesPortName);
            // Listing once lets the count check and the pick share one enumeration. For example,
            // with vendor 10, products {1, 2}, no port name, and devices with products 1 and 3,
            // one match is left and returned.
            var fiq = fiw.ToList();
            if (fiq.Count>1) {
                throw new WellaLio.AmbiguousStorageException(Strings.rh());
            }
            return fiq.FirstOrDefault() ?? throw new CyroRex.SerialTransport.DeviceNotFoundException(PortName, Strings.tS());
        }
        private bool MatchesDevice(UsbDeviceInfo t) {
            return t.VendorId == VendorId && ProductIds.Contains(t.ProductId);
        }
        private bool MatchesPortName(UsbDeviceInfo t) {
            return t.PortName == PortName;
        }
    }
}
