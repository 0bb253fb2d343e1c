/*
 * Problem response for a proxy server error, with subdomain and reason fields.
 */
using Newtonsoft.Json;

using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Problems;

public partial class ProxyServerErrorProblemDetails
    : ExposeProblemDetails
{

    [JsonProperty("subdomainName")]
    public SubdomainName? SubdomainName { get; set; }

    /// <summary>
    /// Though private, Newtonsoft still reads and writes it because of the attribute.
    /// </summary>
    [JsonProperty("reason")]
    private ProxyServerErrorFailureReason? Reason { get; set; }

    public ProxyServerErrorProblemDetails()
        : this(null, null, null) { }

}
