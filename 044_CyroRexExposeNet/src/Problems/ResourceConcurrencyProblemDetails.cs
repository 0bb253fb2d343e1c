/*
 * Problem details for a resource concurrency conflict, naming the entity and its concurrency
 * stamp.
 */
using System;
using Newtonsoft.Json;
using CyroRex.Expose.Net.Serialization.Converters;

namespace CyroRex.Expose.Net.Problems;

[JsonDiscriminator(ExposeError.ResourceConcurrency)]
public partial class ResourceConcurrencyProblemDetails : ExposeProblemDetails
{
    /// <summary>
    /// The ! operators let nulls through the non-nullable parameters, giving an empty instance that
    /// deserialization then fills.
    /// </summary>
    public ResourceConcurrencyProblemDetails() : this(default(Type)!, default(string)!)
    {
    }

    [JsonProperty("entityName")]
    public string EntityName { get; set; } = null!;

    [JsonProperty("concurrencyStamp")]
    public string ConcurrencyStamp { get; set; } = null!;
}
