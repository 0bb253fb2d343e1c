/*
 * Problem details for a proxy endpoint error, carrying the subdomain and an endpoint failure
 * reason under the ProxyEndpointError discriminator.
 */
using Newtonsoft.Json;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Serialization.Converters;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Problems;

[JsonDiscriminator(ExposeError.ProxyEndpointError)]
public partial class ProxyEndpointErrorProblemDetails : ExposeProblemDetails
{
    /// <summary>
    /// Passes null for both arguments of the two-argument constructor.
    /// </summary>
    public ProxyEndpointErrorProblemDetails()
        : this(null, null)
    {
    }

    [JsonProperty("subdomainName")]
    public SubdomainName? SubdomainName { get; set; }

    [JsonProperty("reason")]
    private ProxyEndpointFailureReason Reason { get; set; } = null!;
}
