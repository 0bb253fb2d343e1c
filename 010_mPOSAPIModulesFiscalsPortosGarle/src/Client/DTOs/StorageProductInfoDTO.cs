using Newtonsoft.Json;
using WellaLio;
using WellaLio.Core.Data;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    /// <summary>
    /// Represents product information about the storage device.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class StorageProductInfoDTO
    {
        /// <summary>
        /// Storage vendor name.
        /// </summary>
        [JsonProperty("vendorName", Required = Required.Always)]
        public string VendorName { get; set; }
        
        /// <summary>
        /// Storage name.
        /// </summary>
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }
        
        /// <summary>
        /// Storage version.
        /// </summary>
        [JsonProperty("version", Required = Required.Always)]
        public string Version { get; set; }

        /// <summary>
        /// Storage serial number.
        /// </summary>
        [JsonProperty("serialNumber", Required = Required.Always)]
        public string SerialNumber { get; set; }


        /// <summary>
        /// Converts this instance to <see cref="StorageProductInfo"/>.
        /// </summary>
        public StorageProductInfo ToModel()
        {
            // Arguments go in the order vendor, name, version, serial number; all four are plain
            // strings, so swapping two would still compile.
            return new StorageProductInfo(VendorName, Name, Version, SerialNumber);
        }
    }
}
