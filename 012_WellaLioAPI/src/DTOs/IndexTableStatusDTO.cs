/*
 * Copies the two block counts from an index table status model into a JSON object in which both
 * counts are required members.
 */
using System;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;
[JsonObject(MemberSerialization.OptIn)]

public sealed class IndexTableStatusDTO
{
    /// <summary>
    /// There is no parameterless constructor, so instances are built from a model, and a null model
    /// throws.
    /// </summary>
    public IndexTableStatusDTO(IIndexTableStatus model)
    {
        if (model is null)
            throw new ArgumentNullException(nameof(model));

        IndexTableBlocksCount = model.IndexTableBlocksCount;
        StorageBlocksCount = model.StorageBlocksCount;
    }

    [JsonProperty(Required = Required.Always)]
    public uint IndexTableBlocksCount { get; set; }

    [JsonProperty(Required = Required.Always)]
    public uint StorageBlocksCount { get; set; }
}
