/*
 * Filter for subdomain listings, carrying an optional name.
 */
namespace CyroRex.Expose.Net.Licensing.Organizations;

public sealed class OrganizationSubdomainFilterDto
{
    public string? Name { get; set; }
}
