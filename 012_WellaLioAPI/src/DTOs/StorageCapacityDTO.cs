/*
 * Serializes a storage device's total and used capacity. With opt-in serialization only the two
 * marked properties are written, and both are required when JSON is read.
 */
using System;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class StorageCapacityDTO
    {
        public StorageCapacityDTO() { }

        public StorageCapacityDTO(StorageCapacity capacity)
        {
            if (capacity is null)
                throw new ArgumentNullException(nameof(capacity));

            Total = capacity.Total;
            Used = capacity.Used;
        }

        [JsonProperty(Required = Required.Always)]
        public long Total { get; set; }

        [JsonProperty(Required = Required.Always)]
        public long Used { get; set; }
    }
}
