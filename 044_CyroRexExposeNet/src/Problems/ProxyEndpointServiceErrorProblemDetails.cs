/*
 * Problem details for a proxy endpoint service error, tagged with ProxyEndpointServiceError so it
 * can be told apart in discriminated JSON.
 */
using Newtonsoft.Json;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Serialization.Converters;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Problems;

[JsonDiscriminator(ExposeError.ProxyEndpointServiceError)]
public partial class ProxyEndpointServiceErrorProblemDetails : ExposeProblemDetails
{
    public ProxyEndpointServiceErrorProblemDetails()
        : this(null, null)
    {
    }

    [JsonProperty("subdomainName")]
    public SubdomainName? SubdomainName { get; set; }

    /// <summary>
    /// Only JSON reads and writes this private reason, and it holds null until something assigns
    /// it.
    /// </summary>
    [JsonProperty("reason")]
    private ProxyEndpointServiceFailureReason Reason { get; set; } = null!;
}
