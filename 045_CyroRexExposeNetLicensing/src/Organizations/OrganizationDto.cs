/*
 * Carries an organization's identity, tax and contact data, an optional address, subdomain and
 * connection limits, member user Guids and an optional linked user record, on top of the full
 * audit fields inherited from its base class.
 */
using System.ComponentModel.DataAnnotations;
using CyroRex.Expose.Net.Licensing.Serialization.Converters;
using CyroRex.ISO3166;
using CyroRex.Solari.Application.Dtos;
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Licensing.Organizations;

public class OrganizationDto : FullAuditedAggregateRootDto<Guid>
{
    /// <summary>
    /// Country goes through the custom converter configured for the numeric format rather than the
    /// default serialization.
    /// </summary>
    [JsonConverter(typeof(CountryJsonConverter), CountryFormat.Numeric)]
    public Country Country { get; set; }
    public string Name { get; set; } = string.Empty;

    public string Crn { get; set; } = null!;

    public string VatId { get; set; } = null!;

    public string TaxId { get; set; } = null!;

    public bool IsTaxPayer { get; set; }

    public string Phone { get; set; } = null!;

    public string Email { get; set; } = null!;

    public OrganizationAddressDto? Address { get; set; }

    public bool CanSpecifyCustomSubdomains { get; set; }

    public bool CanShareTcpPorts { get; set; }

    public int MaxOpenConnections { get; set; }

    /// <summary>
    /// Null here leaves the subdomain count without a value, unlike the non-nullable connection
    /// limit.
    /// </summary>
    public int? MaxSubdomains { get; set; }

    public OrganizationSubdomainDto[] Subdomains { get; set; } = Array.Empty<OrganizationSubdomainDto>();

    public Guid[] Users { get; set; } = Array.Empty<Guid>();

    public OrganizationExposeUserDto? ExposeUser { get; set; }
}
