/*
 * Problem response for a subdomain already in use, naming it in the "subdomainName" JSON field.
 */
using CyroRex.Expose.Net.Subdomains;

using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Problems;

public partial class ProxySubdomainInUseProblemDetails
    : ExposeProblemDetails
{

    [JsonProperty("subdomainName")]
    public SubdomainName? SubdomainName { get; set; }

    public ProxySubdomainInUseProblemDetails()
        : this(null) { }

}
