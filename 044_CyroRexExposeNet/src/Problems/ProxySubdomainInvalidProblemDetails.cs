/*
 * Problem details for an invalid proxy subdomain, tagged with the ProxySubdomainInvalid
 * discriminator; the parameterless constructor leaves the subdomain null for deserialization to
 * fill.
 */
using Newtonsoft.Json;
using CyroRex.Expose.Net.Serialization.Converters;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Problems;

[JsonDiscriminator(ExposeError.ProxySubdomainInvalid)]
public partial class ProxySubdomainInvalidProblemDetails : ExposeProblemDetails
{
    public ProxySubdomainInvalidProblemDetails() : this(default(SubdomainName?))
    {
    }

    [JsonProperty("subdomainName")]
    public SubdomainName? SubdomainName { get; set; }
}
