using System;
using Newtonsoft.Json;
using CyroRex.Expose.Net.Serialization.Converters;

namespace CyroRex.Expose.Net.Problems;

[JsonDiscriminator(ExposeError.TooManyRequests)]
public partial class TooManyRequestsProblemDetails : ExposeProblemDetails
{
    /// <summary>
    /// Parameterless constructor for deserialization; RetryAfter starts null, meaning no retry
    /// delay was given.
    /// </summary>
    public TooManyRequestsProblemDetails() : this(default(TimeSpan?))
    {
    }

    /// <summary>
    /// The optional time after which to retry the request. It is the client's responsibility to wait
    /// the specified time before communicating again with the server.
    /// </summary>
    [JsonProperty("retryAfter")]
    public TimeSpan? RetryAfter { get; set; }
}
