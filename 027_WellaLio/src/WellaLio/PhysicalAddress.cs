using System;
using System.Text.RegularExpressions;
using CyroRex.Collections.Generic;
using WellaLio.Resources;
using Utilities;

namespace WellaLio;

/// <summary>Physicka adresa</summary>
/// <seealso cref="IDeepCloneable{T}"/>
public sealed class PhysicalAddress : IDeepCloneable<PhysicalAddress>, IDeepCloneable, ICloneable
{
    /// <summary>Minimum length of a street name.</summary>
    public const byte StreetNameMinLength = 1;

    /// <summary>Maximum length of a street name.</summary>
    public const byte StreetNameMaxLength = 100;

    /// <summary>Minimum length of a municipality name.</summary>
    public const byte MunicipalityMinLength = 1;

    /// <summary>Maximum length of a municipality name.</summary>
    public const byte MunicipalityMaxLength = 100;

    /// <summary>Minimum length of a building number.</summary>
    public const byte BuildingNumberMinLength = 1;

    /// <summary>Maximum length of a building number.</summary>
    public const byte BuildingNumberMaxLength = 20;

    /// <summary>Minimum value for <see cref="PropertyRegistrationNumber"/>.</summary>
    public const long PropertyRegistrationNumberMinValue = 1L;

    /// <summary>Maximum value for <see cref="PropertyRegistrationNumber"/>.</summary>
    public const long PropertyRegistrationNumberMaxValue = 9999999999L;

    /// <summary>Formát PSČ</summary>
    public const string PostalCodeFormat = @"[0-9]{5}";

    /// <summary>
    /// Fields are readonly and set only in the constructors, so an address never changes once it
    /// has passed validation.
    /// </summary>
    private readonly string streetName;
    private readonly string municipality;
    private readonly string buildingNumber;
    private readonly string? postalCode;
    private readonly long? propertyRegistrationNumber;

    /// <summary>Creates instance of <see cref="PhysicalAddress"/> with specified arguments.</summary>
    /// <param name="streetName">Name of street.</param>
    /// <param name="municipality">Municipality. Typically a village or town.</param>
    /// <param name="buildingNumber">Building number.</param>
    /// <param name="postalCode">Postal code.</param>
    /// <param name="propertyRegistrationNumber">Property registration number.</param>
    /// <exception cref="ArgumentException"/>
    public PhysicalAddress(string streetName,
                           string municipality,
                           string buildingNumber = "",
                           string? postalCode = null,
                           long? propertyRegistrationNumber = null)
    {
        // Checks run in parameter order, so when several arguments are bad the exception names the
        // first one. No field is assigned until all five checks have passed, so a throw never
        // leaves a half-built instance.
        if (!IsStreetNameValid(streetName))
        {
            throw new ArgumentException(ValidationMessages.InvalidFormat, nameof(streetName));
        }

        if (!IsMunicipalityValid(municipality))
        {
            throw new ArgumentException(ValidationMessages.InvalidFormat, nameof(municipality));
        }

        // The empty default means no building number and is not checked.
        if (buildingNumber != string.Empty && !IsBuildingNumberValid(buildingNumber))
        {
            throw new ArgumentException(ValidationMessages.InvalidFormat, nameof(buildingNumber));
        }

        // A null postal code is accepted and stored as null. Only a non-null value is matched
        // against PostalCodeFormat.
        if (!IsPostalCodeValid(postalCode))
        {
            throw new ArgumentException(ValidationMessages.InvalidFormat, nameof(postalCode));
        }

        // A null registration number is accepted. A value must lie in 1..9999999999 inclusive, so
        // zero and negative numbers are rejected.
        if (!IsPropertyRegistrationNumberValid(propertyRegistrationNumber))
        {
            throw new ArgumentException(ValidationMessages.InvalidFormat, nameof(propertyRegistrationNumber));
        }

        this.streetName = streetName;
        this.municipality = municipality;
        this.buildingNumber = buildingNumber;
        this.postalCode = postalCode;
        this.propertyRegistrationNumber = propertyRegistrationNumber;
    }

    /// <summary>
    /// Creates an instance of <see cref="PhysicalAddress"/> from another <see cref="PhysicalAddress"/>.
    /// </summary>
    /// <param name="address"><see cref="PhysicalAddress"/> to use for the new instance.</param>
    /// <exception cref="System.ArgumentNullException">
    /// Gets thrown when <paramref name="address"/> is <see langword="null"/>.
    /// </exception>
    public PhysicalAddress(PhysicalAddress address)
    {
        // Checked first because the copy reads properties of the source.
        if (address is null)
        {
            throw new ArgumentNullException(nameof(address));
        }

        // The source was validated when it was built, so the checks are not repeated. Strings are
        // immutable, so sharing them gives an independent copy. CreateCopy and every clone
        // interface go through this constructor.
        streetName = address.StreetName;
        municipality = address.Municipality;
        buildingNumber = address.BuildingNumber;
        postalCode = address.PostalCode;
        propertyRegistrationNumber = address.PropertyRegistrationNumber;
    }

    /// <summary>
    /// Street name
    /// </summary>
    public string StreetName => streetName;

    /// <summary>
    /// Municipality.
    /// </summary>
    public string Municipality => municipality;

    /// <summary>
    /// Building number
    /// </summary>
    public string BuildingNumber => buildingNumber;

    /// <summary>
    /// Postal code
    /// </summary>
    public string? PostalCode => postalCode;

    /// <summary>
    /// Property registration number
    /// </summary>
    public long? PropertyRegistrationNumber => propertyRegistrationNumber;

    /// <summary>Validates street name.</summary>
    /// <param name="value">Street name to validate.</param>
    /// <returns><see langword="true"/> if street name is valid, otherwise <see langword="false"/>.</returns>
    public static bool IsStreetNameValid(string? value)
        => value is not null
           && value.Length is >= StreetNameMinLength and <= StreetNameMaxLength
           && !Utilities.StringExtensions.HasControlCharacters(value);

    /// <summary>Validates municipality.</summary>
    /// <param name="value">Municipality to validate.</param>
    /// <returns><see langword="true"/> if municipality is valid, otherwise <see langword="false"/>.</returns>
    public static bool IsMunicipalityValid(string? value)
        => value is not null
           && value.Length is >= MunicipalityMinLength and <= MunicipalityMaxLength
           && !Utilities.StringExtensions.HasControlCharacters(value);

    /// <summary>Validates building number.</summary>
    /// <param name="value">Building number to validate.</param>
    /// <returns><see langword="true"/> if building number is valid, otherwise <see langword="false"/>.</returns>
    public static bool IsBuildingNumberValid(string? value)
        => value is not null
           && value.Length is >= BuildingNumberMinLength and <= BuildingNumberMaxLength
           && !Utilities.StringExtensions.HasControlCharacters(value);

    /// <summary>Validates postal code.</summary>
    /// <param name="value">Postal code to validate.</param>
    /// <returns><see langword="true"/> if postal code is valid, otherwise <see langword="false"/>.</returns>
    public static bool IsPostalCodeValid(string? value)
        => value is null || Regex.IsMatch(value, PostalCodeFormat);

    /// <summary>Validates property registration number.</summary>
    /// <param name="value">Property registration number to validate.</param>
    /// <returns>
    /// <see langword="true"/> if property registration number is valid, otherwise <see langword="false"/>.
    /// </returns>
    public static bool IsPropertyRegistrationNumberValid(long? value)
        => !value.HasValue
           || (value.Value >= PropertyRegistrationNumberMinValue && value.Value <= PropertyRegistrationNumberMaxValue);

    /// <inheritdoc/>
    PhysicalAddress IDeepCloneable<PhysicalAddress>.DeepClone()
        => this.CreateCopy();

    /// <summary>
    /// Creates and returns a deep copy of this instance.
    /// </summary>
    /// <returns>A <see cref="PhysicalAddress"/> instance that has been deep copied from this instance.</returns>
    internal PhysicalAddress CreateCopy()
        => new PhysicalAddress(this);

    /// <inheritdoc/>
    object IDeepCloneable.DeepClone()
        => this.CreateCopy();

    /// <inheritdoc/>
    object ICloneable.Clone()
        => this.CreateCopy();
}
