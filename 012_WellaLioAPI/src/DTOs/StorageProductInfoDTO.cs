/*
 * Copies the vendor, name, version and serial number of a storage product into a JSON object whose
 * four properties are all required.
 */
using System;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class StorageProductInfoDTO
    {
        public StorageProductInfoDTO() { }

        public StorageProductInfoDTO(StorageProductInfo product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            VendorName = product.VendorName;
            Name = product.Name;
            Version = product.Version;
            SerialNumber = product.SerialNumber;
        }

        /// <summary>
        /// Required.Always means Json.NET rejects both a missing property and an explicit null, on
        /// reading and on writing, so each string must be set.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string VendorName { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string Version { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string SerialNumber { get; set; }
    }
}
