/*
 * Carries total and used storage between the domain StorageCapacity and JSON, and both values must
 * be present when deserializing.
 */
using Newtonsoft.Json;
using System;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class StorageCapacityDTO
{
    public StorageCapacityDTO()
    {

    }

    public StorageCapacityDTO(StorageCapacity capacity)
    {
        if (capacity == null) throw new ArgumentNullException(nameof(capacity));

        Total = capacity.Total;
        Used = capacity.Used;
    }

    [JsonProperty(Required = Required.Always)]
    public long Total { get; set; }

    [JsonProperty(Required = Required.Always)]
    public long Used { get; set; }

    public StorageCapacity ToStorageCapacity()
    {
        // Named arguments matter here because the constructor takes used before total, the reverse
        // of the property order. No check here ensures Used stays at or below Total.
        return new StorageCapacity(used: Used, total: Total);
    }
}
