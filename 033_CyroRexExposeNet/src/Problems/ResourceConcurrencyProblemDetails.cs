/*
 * Problem response for a concurrency conflict, naming the entity and its concurrency stamp.
 */
using System;

using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Problems;

public partial class ResourceConcurrencyProblemDetails
    : ExposeProblemDetails
{

    [JsonProperty("entityName")]
    public string? EntityName { get; set; }

    [JsonProperty("concurrencyStamp")]
    public string? ConcurrencyStamp { get; set; }

    /// <summary>
    /// The cast selects the overload whose first parameter is a Type.
    /// </summary>
    public ResourceConcurrencyProblemDetails()
        : this((Type?)null, null) { }

}
