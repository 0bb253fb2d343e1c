/*
 * Organization read model built on the Guid-keyed full-audited fields. It holds registration, tax
 * and contact data, an optional address, subdomain limits, and arrays of the organization's
 * subdomains and users.
 */
using System;
using CyroRex.Expose.Net.OrganizationUsers;
using CyroRex.Expose.Net.Serialization.Converters;
using CyroRex.Expose.Net.Subdomains;
using CyroRex.ISO3166;
using CyroRex.Metadata;
using CyroRex.Solari.Application.Dtos;
using CyroRex.Solari.Domain.Entities.Auditing;
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Organizations;

public class OrganizationDto : FullAuditedAggregateRootDto<Guid>
{
    public bool IsDefault { get; init; }

    /// <summary>
    /// In JSON the country is written and read by CountryJsonConverter as an ISO 3166 alpha-3 code.
    /// </summary>
    [JsonConverter(typeof(CountryJsonConverter), CountryFormat.Alpha3)]
    public Country Country { get; set; }

    public string? Name { get; set; }

    public string? Crn { get; set; }

    public string? VatId { get; set; }

    public string? TaxId { get; set; }

    public bool IsTaxPayer { get; set; }

    public string? Phone { get; set; }

    public string? Email { get; set; }

    public OrganizationAddressDto? Address { get; set; }

    public bool AllowCustomSubdomainNames { get; set; }

    public int? MaxSubdomains { get; set; }

    /// <summary>
    /// Subdomains and Users start as null despite the non-nullable type and must be assigned before
    /// use.
    /// </summary>
    public SubdomainDto[] Subdomains { get; set; } = default!;

    public OrganizationUserDto[] Users { get; set; } = default!;
}
