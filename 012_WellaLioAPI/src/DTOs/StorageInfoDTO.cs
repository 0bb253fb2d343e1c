/*
 * Combines a storage device's product details and capacity into one JSON object. The constructor
 * builds both nested DTOs, and each of them throws if its part of the StorageInfo is null.
 */
using System;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class StorageInfoDTO
    {
        public StorageInfoDTO() { }

        public StorageInfoDTO(StorageInfo storageInfo)
        {
            if (storageInfo is null)
                throw new ArgumentNullException(nameof(storageInfo));

            Product = new StorageProductInfoDTO(storageInfo.Product);
            Capacity = new StorageCapacityDTO(storageInfo.Capacity);
        }

        /// <summary>
        /// Required.Always makes Json.NET fail when this member is missing or null.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public StorageProductInfoDTO Product { get; set; }

        [JsonProperty(Required = Required.Always)]
        public StorageCapacityDTO Capacity { get; set; }

        [JsonProperty(Required = Required.Always)]
        public bool IsReadOnly { get; set; }
    }
}
