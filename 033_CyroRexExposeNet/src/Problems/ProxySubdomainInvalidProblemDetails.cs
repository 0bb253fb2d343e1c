/*
 * Problem response for an invalid subdomain name, which it reports under "subdomainName" in the
 * JSON body.
 */
using Newtonsoft.Json;

using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Problems;

public partial class ProxySubdomainInvalidProblemDetails
    : ExposeProblemDetails
{

    [JsonProperty("subdomainName")]
    public SubdomainName? SubdomainName { get; set; }

    public ProxySubdomainInvalidProblemDetails()
        : this(null) { }

}
