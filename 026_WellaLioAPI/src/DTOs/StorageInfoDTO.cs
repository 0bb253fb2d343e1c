/*
 * Mirrors StorageInfo for JSON, opting in only the three attributed properties, all of which are
 * required on deserialization. It converts in both directions by handing the nested product and
 * capacity parts to their own DTOs.
 */
using Newtonsoft.Json;

using System;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class StorageInfoDTO
    {
        public StorageInfoDTO()
        {
        }

        public StorageInfoDTO(StorageInfo storageInfo)
        {
            if (storageInfo is null)
            {
                throw new ArgumentNullException(nameof(storageInfo));
            }

            // The nested DTO constructors copy the product and capacity parts; a null product
            // makes StorageProductInfoDTO throw.
            Product = new StorageProductInfoDTO(storageInfo.Product);
            Capacity = new StorageCapacityDTO(storageInfo.Capacity);
            IsReadOnly = storageInfo.IsReadOnly;
        }

        [JsonProperty(Required = Required.Always)]
        public StorageProductInfoDTO Product { get; set; }

        [JsonProperty(Required = Required.Always)]
        public StorageCapacityDTO Capacity { get; set; }

        [JsonProperty(Required = Required.Always)]
        public bool IsReadOnly { get; set; }

        public StorageInfo ToStorageInfo()
        {
            // Product and Capacity must be set; on a default-constructed instance they are null,
            // and these calls throw NullReferenceException.
            var product = Product.ToStorageProductInfo();
            var capacity = Capacity.ToStorageCapacity();

            return new StorageInfo(product, capacity, IsReadOnly);
        }
    }
}
