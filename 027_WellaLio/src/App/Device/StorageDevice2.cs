/*
 * Represents a storage device in a verification request. Vendor, name, version and serial number
 * must be present as keys, while capacity and dic are optional. The constructor from a
 * RequestContext copies these values, wraps the capacity in its JSON type and strips leading 'v'
 * characters from the version.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;

namespace App.Device
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class StorageDevice2
    {
        /// <summary>
        /// The four string fields start empty rather than null, so a new instance writes empty
        /// strings for them. Capacity and dic stay null until set.
        /// </summary>
        private string _vendorName = string.Empty;

        private string _name = string.Empty;

        private string _version = string.Empty;

        private string _serialNumber = string.Empty;

        private JsonStorageCapacity? _capacity;

        private string? _dic;

        [JsonProperty("vendorName", Required = Required.AllowNull)]
        public string VendorName
        {
            get
            {
                return _vendorName;
            }
            set
            {
                _vendorName = value;
            }
        }

        [JsonProperty("name", Required = Required.AllowNull)]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        [JsonProperty("version", Required = Required.AllowNull)]
        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        [JsonProperty("serialNumber", Required = Required.AllowNull)]
        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                _serialNumber = value;
            }
        }

        [JsonProperty("capacity", Required = Required.Default)]
        public JsonStorageCapacity? Capacity
        {
            get
            {
                return _capacity;
            }
            set
            {
                _capacity = value;
            }
        }

        /// <summary>
        /// Required.Default lets the dic key be absent or null.
        /// </summary>
        [JsonProperty("dic", Required = Required.Default)]
        public string? Dic
        {
            get
            {
                return _dic;
            }
            set
            {
                _dic = value;
            }
        }

        public StorageDevice2()
        {
        }

        public StorageDevice2(RequestContext storage)
        {
            Guard.IsNotNull(storage, "storage");
            // When the source has no capacity, Capacity is left null instead of holding an empty
            // wrapper.
            JsonStorageCapacity? capacity = ((storage.Capacity != null) ? new JsonStorageCapacity(storage.Capacity) : null);
            VendorName = storage.VendorName;
            Name = storage.Name;
            // TrimStart removes every leading 'v', so "v1.2" becomes "1.2" and "vv3" becomes "3".
            // Text without a leading 'v' is kept as it is.
            Version = storage.Version.TrimStart('v');
            SerialNumber = storage.SerialNumber;
            Capacity = capacity;
            // The explicit cast yields a string or null, and null is accepted because the dic key
            // is optional.
            Dic = (string?)storage.Dic;
        }
    }
}
