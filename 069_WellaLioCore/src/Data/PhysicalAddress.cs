/*
 * Immutable postal address with a required street name and municipality, plus an optional building
 * number, postal code and property registration number. The main constructor checks each value
 * against its limits and throws on the first that fails. Empty or null optional strings skip their
 * checks and are stored as given. The copy constructor takes the values from another instance
 * without checking them again, and every clone interface route goes through CreateCopy.
 */
namespace WellaLio.Core.Data
{
    using System;
    using System.Text.RegularExpressions;

    public sealed class PhysicalAddress : IDeepCloneable<PhysicalAddress>
    {
        public const byte StreetNameMinLength = 1;
        public const byte StreetNameMaxLength = 100;
        public const byte MunicipalityMinLength = 1;
        public const byte MunicipalityMaxLength = 100;
        public const byte BuildingNumberMinLength = 1;
        public const byte BuildingNumberMaxLength = 20;
        public const long PropertyRegistrationNumberMinValue = 1;
        /// <summary>
        /// Allows up to ten digits, so the value needs long rather than int.
        /// </summary>
        public const long PropertyRegistrationNumberMaxValue = 9999999999;
        public const string PostalCodeFormat = "[0-9]{5}";

        /// <summary>
        /// Optional strings default to empty text rather than null, so an omitted building number
        /// or postal code is stored as "".
        /// </summary>
        public PhysicalAddress(string streetName,
                               string municipality,
                               string? buildingNumber = "",
                               string? postalCode = "",
                               long? propertyRegistrationNumber = null)
        {
            if (streetName is null) throw new ArgumentNullException(nameof(streetName));
            if (streetName.Length < StreetNameMinLength || streetName.Length > StreetNameMaxLength) throw new ArgumentException($"String '{ streetName }' is out of allowed length. Length must be between '{ StreetNameMinLength }' and '{ StreetNameMaxLength }'.", nameof(streetName));
            if (municipality is null) throw new ArgumentNullException(nameof(municipality));
            if (municipality.Length < MunicipalityMinLength || municipality.Length > MunicipalityMaxLength) throw new ArgumentException($"String '{ municipality }' is out of allowed length. Length must be between '{ MunicipalityMinLength }' and '{ MunicipalityMaxLength }'.", nameof(municipality));
            // The length check applies only to a non-empty value, so both null and "" are
            // accepted.
            if (!string.IsNullOrEmpty(buildingNumber) && (buildingNumber!.Length < BuildingNumberMinLength || buildingNumber.Length > BuildingNumberMaxLength)) throw new ArgumentException($"String '{ buildingNumber }' is out of allowed length. Length must be between '{ BuildingNumberMinLength }' and '{ BuildingNumberMaxLength }'.", nameof(buildingNumber));
            // IsMatch searches for the pattern anywhere in the string, so "12345" passes, and so
            // does a longer value that contains five consecutive ASCII digits.
            if (!string.IsNullOrEmpty(postalCode) && !Regex.IsMatch(postalCode, PostalCodeFormat)) throw new ArgumentException($"String '{ postalCode }' is not valid.", nameof(postalCode));
            // Null means no registration number; a given value must lie between 1 and
            // 9,999,999,999 inclusive.
            if (propertyRegistrationNumber.HasValue && (propertyRegistrationNumber.Value < PropertyRegistrationNumberMinValue || propertyRegistrationNumber.Value > PropertyRegistrationNumberMaxValue)) throw new ArgumentOutOfRangeException(nameof(propertyRegistrationNumber));

            this.streetName = streetName;
            this.municipality = municipality;
            this.buildingNumber = buildingNumber;
            this.postalCode = postalCode;
            this.propertyRegistrationNumber = propertyRegistrationNumber;
        }
        /// <summary>
        /// Copies the properties directly because the source was validated when it was built;
        /// sharing the immutable strings is enough for a deep copy.
        /// </summary>
        public PhysicalAddress(PhysicalAddress address)
        {
            if (address is null) throw new ArgumentNullException(nameof(address));

            this.streetName = address.StreetName;
            this.municipality = address.Municipality;
            this.buildingNumber = address.BuildingNumber;
            this.postalCode = address.PostalCode;
            this.propertyRegistrationNumber = address.PropertyRegistrationNumber;
        }

        private readonly string streetName;
        private readonly string municipality;
        private readonly string? buildingNumber;
        private readonly string? postalCode;
        private readonly long? propertyRegistrationNumber;

        public string StreetName => streetName;
        public string Municipality => municipality;
        public string? BuildingNumber => buildingNumber;
        public string? PostalCode => postalCode;
        public long? PropertyRegistrationNumber => propertyRegistrationNumber;

        internal PhysicalAddress CreateCopy() => new PhysicalAddress(this);
        PhysicalAddress IDeepCloneable<PhysicalAddress>.DeepClone() => CreateCopy();
        object IDeepCloneable.DeepClone() => CreateCopy();
        object System.ICloneable.Clone() => CreateCopy();
    }
}
