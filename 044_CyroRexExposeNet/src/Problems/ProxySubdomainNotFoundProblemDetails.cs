/*
 * Problem details for a proxy subdomain that was not found, tagged with ProxySubdomainNotFound;
 * its subdomain name starts null and is read from "subdomainName".
 */
using Newtonsoft.Json;
using CyroRex.Expose.Net.Serialization.Converters;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Problems;

[JsonDiscriminator(ExposeError.ProxySubdomainNotFound)]
public partial class ProxySubdomainNotFoundProblemDetails : ExposeProblemDetails
{
    public ProxySubdomainNotFoundProblemDetails() : this(default(SubdomainName?))
    {
    }

    [JsonProperty("subdomainName")]
    public SubdomainName? SubdomainName { get; set; }
}
