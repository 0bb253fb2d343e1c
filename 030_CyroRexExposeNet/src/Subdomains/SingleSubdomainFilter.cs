/*
 * Query filter that identifies a single subdomain by its Id, its Name, or both.
 */
using CyroRex.Expose.Net.Querying;
using CyroRex.Settings;

namespace CyroRex.Expose.Net.Subdomains;

public class SingleSubdomainFilter : IFilter
{
    public Optional<Guid> Id { get; init; }

    public Optional<SubdomainName> Name { get; init; }
}
