/*
 * Problem response for a failed proxy request, carrying the subdomain and failure reason as
 * camelCase JSON fields.
 */
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Subdomains;

using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Problems;

public partial class ProxyFailureProblemDetails
    : ExposeProblemDetails
{

    [JsonProperty("subdomainName")]
    public SubdomainName? SubdomainName { get; set; }

    [JsonProperty("reason")]
    public ProxyFailureReason? Reason { get; set; }

    /// <summary>
    /// Leaves both fields null.
    /// </summary>
    public ProxyFailureProblemDetails()
        : this(null, null) { }

}
