/*
 * Problem details for an aborted proxy connection, tagged with its error value so it can be told
 * apart in discriminated JSON.
 */
using Newtonsoft.Json;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Serialization.Converters;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Problems;

[JsonDiscriminator(ExposeError.ProxyConnectionAborted)]
public partial class ProxyConnectionAbortedProblemDetails : ExposeProblemDetails
{
    public ProxyConnectionAbortedProblemDetails()
        : this(null, null)
    {
    }

    [JsonProperty("subdomainName")]
    public SubdomainName? SubdomainName { get; set; }

    /// <summary>
    /// This property is private but still serialized through JsonProperty, and it starts as null
    /// despite its non-nullable type.
    /// </summary>
    [JsonProperty("reason")]
    private ProxyTerminatedFailureReason Reason { get; set; } = null!;
}
