/*
 * Fields shared by the organization create and update requests, serialized with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using CyroRex.Expose.Net.Serialization.Converters;
using CyroRex.ISO3166;

namespace CyroRex.Expose.Net.Organizations
{
    public abstract record CreateUpdateOrganizationDto
    {
        public bool IsDefault { get; init; }

        /// <summary>
        /// Read and written through CountryJsonConverter as an ISO 3166-1 alpha-3 three-letter
        /// code.
        /// </summary>
        [JsonConverter(typeof(CountryJsonConverter), CountryFormat.ISO3166_1_Alpha_3)]
        public Country Country { get; init; } = default!;

        /// <summary>
        /// The required strings start out empty rather than null, unlike the optional strings
        /// further down, which start out null.
        /// </summary>
        public string Name { get; init; } = string.Empty;

        /// <summary>
        /// Company registration number (CRN)
        /// </summary>
        public string Crn { get; init; } = string.Empty;

        public string? VatId { get; init; }

        public string? TaxId { get; init; }

        public bool IsTaxPayer { get; init; }

        public string? Phone { get; init; }

        public string? Email { get; init; }

        public OrganizationAddressDto? Address { get; init; }

        public bool AllowCustomSubdomainNames { get; init; }

        /// <summary>
        /// Nullable, so it stays null when the request gives no value.
        /// </summary>
        public int? MaxSubdomains { get; init; }
    }
}
