/*
 * Mirrors StorageProductInfo's four strings for JSON with opt-in serialization. Each is marked
 * Required.Always, so a missing or null value fails deserialization. The copying constructor and
 * ToStorageProductInfo move the same four fields in each direction.
 */
using Newtonsoft.Json;

using System;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class StorageProductInfoDTO
    {
        public StorageProductInfoDTO()
        {
        }

        public StorageProductInfoDTO(StorageProductInfo product)
        {
            // Rejects a null product with ArgumentNullException, which also covers StorageInfoDTO
            // passing a null Product.
            if (product is null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            VendorName = product.VendorName;
            Name = product.Name;
            Version = product.Version;
            SerialNumber = product.SerialNumber;
        }

        [JsonProperty(Required = Required.Always)]
        public string VendorName { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string Version { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string SerialNumber { get; set; }

        public StorageProductInfo ToStorageProductInfo()
        {
            // The constructor argument order is vendor name, name, version, serial number.
            return new StorageProductInfo(VendorName, Name, Version, SerialNumber);
        }
    }
}
