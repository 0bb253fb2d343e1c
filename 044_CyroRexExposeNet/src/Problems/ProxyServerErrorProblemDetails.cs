/*
 * Problem details for a proxy server failure, tagged with the ProxyServerError discriminator and
 * carrying an optional subdomain and failure reason.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Serialization.Converters;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Problems;

[JsonDiscriminator(ExposeError.ProxyServerError)]
public partial class ProxyServerErrorProblemDetails : ExposeProblemDetails
{
    public ProxyServerErrorProblemDetails() : this(default(SubdomainName?), default(ProxyServerErrorFailureReason?), default(int?))
    {
    }

    [JsonProperty("subdomainName")]
    public SubdomainName? SubdomainName { get; set; }

    /// <summary>
    /// Although private, this is written and read as "reason" because Newtonsoft honours
    /// JsonProperty on non-public members.
    /// </summary>
    [JsonProperty("reason")]
    private ProxyServerErrorFailureReason? Reason { get; set; }
}
