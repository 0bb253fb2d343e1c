using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;
using WellaLio.Core.Data;

namespace App.Device;

/// <summary>
/// The used and total size of the storage, as sent in the licence verification request.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal readonly struct JsonStorageCapacity
{
    public JsonStorageCapacity(StorageCapacity capacity)
    {
        Guard.IsNotNull(capacity, nameof(capacity));
        Used = capacity.Used;
        Total = capacity.Total;
    }

    [JsonProperty("used", Required = Required.AllowNull)]
    public long Used { get; }

    [JsonProperty("total", Required = Required.AllowNull)]
    public long Total { get; }
}
