using Newtonsoft.Json;
using WellaLio;
using WellaLio.Core.Data;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    /// <summary>
    /// Represents storage information.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class StorageInfoDTO
    {
        /// <summary>
        /// Information about the storage device.
        /// </summary>
        [JsonProperty("product", Required = Required.Always)]
        public StorageProductInfoDTO Product { get; set; }

        /// <summary>
        /// Storage capacity information.
        /// </summary>
        [JsonProperty("capacity", Required = Required.Always)]
        public StorageCapacityDTO Capacity { get; set; }

        /// <summary>
        /// Indicates whether storage device is in read only mode.
        /// </summary>
        [JsonProperty("isReadOnly", Required = Required.Always)]
        public bool IsReadOnly { get; set; }


        /// <summary>
        /// Converts this instance to <see cref="StorageInfo"/>.
        /// </summary>
        public StorageInfo ToModel()
        {
            // Json.NET rejects a missing or null "product" or "capacity" under Required.Always,
            // but an instance built in code may still hold nulls, and these pass through as null
            // parts.
            var product = Product?.ToModel();
            var capacity = Capacity?.ToModel();

            // IsReadOnly is a plain bool, so on an instance built in code it is false unless set.
            return new StorageInfo(product, capacity, IsReadOnly);
        }
    }
}
