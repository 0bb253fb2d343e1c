/*
 * Problem-details payload for a missing tunnel, carrying the tunnel id or the subdomain name as
 * JSON fields. The parameterless constructor chains to an overload, passing no subdomain and
 * status 502.
 */
using Newtonsoft.Json;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Problems;

public partial class TunnelNotFoundProblemDetails : ExposeProblemDetails
{
    public TunnelNotFoundProblemDetails()
        : this((SubdomainName?)null, 502)
    {
    }
    [JsonProperty("tunnelId")]
    public TunnelId? TunnelId { get; set; }

    [JsonProperty("subdomainName")]
    public SubdomainName? SubdomainName { get; set; }

    /// <summary>
    /// Picks the title by precedence: tunnel id first, then subdomain name, otherwise a generic
    /// message. For example, when both are set, the tunnel-id title is used.
    /// </summary>
    private static string? CreateDefaultTitle(TunnelId? tunnelId, SubdomainName? subdomainName)
    {
        if (tunnelId is not null)
        {
            return $"Tunnel \"{tunnelId}\" not found";
        }
        if (subdomainName is not null)
        {
            return $"Tunnel for subdomain \"{subdomainName}\" was not found";
        }
        else
        {
            return $"Tunnel not found";
        }
    }
}
