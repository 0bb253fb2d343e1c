/*
 * Rate-limit problem response with an optional wait time, serialized as "retryAfter".
 */
using System;

using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Problems;

public partial class TooManyRequestsProblemDetails
    : ExposeProblemDetails
{

    [JsonProperty("retryAfter")]
    public TimeSpan? RetryAfter { get; set; }

    public TooManyRequestsProblemDetails()
        : this(null) { }

}
