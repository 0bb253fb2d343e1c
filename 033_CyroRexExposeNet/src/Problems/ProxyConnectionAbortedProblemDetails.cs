/*
 * Problem details that add an optional subdomain name and a terminated-connection reason to the
 * shared problem fields, serialized with Newtonsoft.Json.
 */
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Subdomains;
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Problems;

public partial class ProxyConnectionAbortedProblemDetails : ExposeProblemDetails
{
    public ProxyConnectionAbortedProblemDetails()
        : this(null, null)
    {
    }

    [JsonProperty("subdomainName")]
    public SubdomainName? SubdomainName { get; set; }

    /// <summary>
    /// Although private, this is still read and written by Newtonsoft.Json, because the
    /// JsonProperty attribute opts the member in.
    /// </summary>
    [JsonProperty("reason")]
    private ProxyTerminatedFailureReason? Reason { get; set; }
}
