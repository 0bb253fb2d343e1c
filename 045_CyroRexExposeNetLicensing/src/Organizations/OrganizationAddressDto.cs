/*
 * Describes a postal address in which every part, including the country value and the metadata
 * map, is optional and mutable.
 */
using CyroRex.ISO3166;

namespace CyroRex.Expose.Net.Licensing.Organizations;

public sealed class OrganizationAddressDto
{
    public string? Street { get; set; }
    
    public string? City { get; set; }

    public Country? Country { get; set; }

    public string? PostalCode { get; set; }

    public string? Note { get; set; }

    public Dictionary<string, string>? Meta { get; set; }
}
