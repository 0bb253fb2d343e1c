using Newtonsoft.Json;
using WellaLio;
using WellaLio.Core.Data;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    /// <summary>
    /// Represents storage capacity information.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class StorageCapacityDTO
    {
        /// <summary>
        /// Used space (in bytes).
        /// </summary>
        [JsonProperty("used", Required = Required.Always)]
        public long Used { get; set; }

        /// <summary>
        /// Total storage space (in bytes).
        /// </summary>
        [JsonProperty("total", Required = Required.Always)]
        public long Total { get; set; }


        /// <summary>
        /// Converts this instance to <see cref="StorageCapacity"/>.
        /// </summary>        
        public StorageCapacity ToModel()
        {
            // Both values are in bytes; free space is Total minus Used, e.g. 1000 total and 250
            // used leaves 750.
            return new StorageCapacity(Used, Total);
        }
    }
}
