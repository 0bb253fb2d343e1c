/*
 * Problem details for a general proxy failure, serialized under the ProxyFailure discriminator
 * with the subdomain name and a reason.
 */
using Newtonsoft.Json;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Serialization.Converters;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Problems;

[JsonDiscriminator(ExposeError.ProxyFailure)]
public partial class ProxyFailureProblemDetails : ExposeProblemDetails
{
    public ProxyFailureProblemDetails()
        : this(null, null)
    {
    }

    [JsonProperty("subdomainName")]
    public SubdomainName? SubdomainName { get; set; }

    /// <summary>
    /// Unlike the reason in the other problem types, this one is public.
    /// </summary>
    [JsonProperty("reason")]
    public ProxyFailureReason Reason { get; set; } = null!;
}
