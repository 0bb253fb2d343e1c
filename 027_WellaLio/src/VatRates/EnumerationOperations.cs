/*
 * Describes discovered devices as read-only records, and supplies an SD-card provider that turns
 * each string from the card list into one record. In that record only the type and the location
 * are set; vendor and product fields stay null.
 */
using System.Collections.Generic;
using System.Linq;
using App.Device;
using App.Transport;
using WellaLio;
using VatRates;

namespace VatRates {
    /// <summary>
    /// Immutable once built: every field is readonly and is set only in the constructor, and each
    /// property just returns its field.
    /// </summary>
    internal class DeviceInfo {
        private readonly DeviceType _type;
        private readonly int? _vendorId;
        private readonly int? _productId;
        private readonly string? _vendorName;
        private readonly string? _productName;
        /// <summary>
        /// The only descriptor that is not nullable; for SD cards it holds the string taken from
        /// the card list.
        /// </summary>
        private readonly string _location;

        public DeviceInfo(
            DeviceType type,
            int? vendorId,
            int? productId,
            string? vendorName,
            string? productName,
            string location) {
            _type = type;
            _vendorId = vendorId;
            _productId = productId;
            _vendorName = vendorName;
            _productName = productName;
            _location = location;
        }

        public DeviceType Type => _type;
        public int? VendorId => _vendorId;
        public int? ProductId => _productId;
        public string? VendorName => _vendorName;
        public string? ProductName => _productName;
        public string Location => _location;
    }
}

namespace DeviceDiscovery {
    internal class SdCardDeviceProvider : IDeviceProvider {
        /// <summary>
        /// Single shared instance; the provider keeps no state of its own.
        /// </summary>
        public static readonly SdCardDeviceProvider Instance = new SdCardDeviceProvider();

        public IEnumerable<DeviceInfo> GetDevices(StorageRegistry registry) {
            // The cast lets LINQ Select run over the card list, giving one DeviceInfo per string;
            // Select is deferred, so the list is read only when the result is enumerated.
            return ((IEnumerable<string>)MountPoints.GetSwissbitCardList()).Select(s =>
                new DeviceInfo(DeviceType.SdCard, null, null, null, null, s));
        }
    }
}
