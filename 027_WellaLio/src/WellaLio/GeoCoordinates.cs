using System;
using System.Globalization;
using Utilities;

namespace WellaLio;

/// <summary>Represents geographical coordinates.</summary>
public struct GeoCoordinates : IEquatable<GeoCoordinates>,
                                        ICloneable
{
    /// <summary>
    /// These bound the digit count from CountDigitsWithCulture, not the number of fractional
    /// digits. MaxScale bounds those.
    /// </summary>
    private const byte MinDecimalPlaces = 1;
    private const byte MaxDecimalPlaces = 20;

    /// <summary>Maximum supported scale of input value.</summary>
    public const byte MaxScale = 10;

    /// <summary>Represents minimum value of longitude.</summary>
    public const decimal MinLongitudeValue = -180;

    /// <summary>Represents maximum value of longitude.</summary>
    public const decimal MaxLongitudeValue = 180;

    /// <summary>Represents minimum value of latitude.</summary>
    public const decimal MinLatitudeValue = -90;

    /// <summary>Represents maximum value of latitude.</summary>
    public const decimal MaxLatitudeValue = 90;

    /// <summary>
    /// default(GeoCoordinates) and Unknown are both (0, 0), so Unknown is equal to a real point at
    /// longitude 0, latitude 0.
    /// </summary>
    private readonly decimal longitude;

    private readonly decimal latitude;

    /// <summary>Represents unknown coordinates in global network.</summary>
    public static readonly GeoCoordinates Unknown = new GeoCoordinates();

    /// <summary>
    /// Creates a new instance of <see cref="GeoCoordinates"/> from another instance
    /// </summary>
    /// <param name="coords">Instance to initialize from</param>
    public GeoCoordinates(GeoCoordinates coords)
        : this(coords.Longitude, coords.Latitude)
    {
        // Nothing to do here.
    }

    /// <summary>
    /// Creates a new instance of <see cref="GeoCoordinates"/>.
    /// </summary>
    /// <param name="longitude">Longitude (-180 - 180)</param>
    /// <param name="latitude">Latitude (-90 - 90)</param>
    public GeoCoordinates(decimal longitude, decimal latitude)
    {
        // Longitude is checked first, so when both values are bad the exception concerns
        // longitude. Either exception reports the parameter name "value".
        ValidateLongitude(longitude);
        ValidateLatitude(latitude);

        // Assigned only after both checks pass. The copy constructor and Clone run the same checks
        // again.
        this.longitude = longitude;
        this.latitude = latitude;
    }

    /// <summary>Longitude value</summary>
    public readonly decimal Longitude => this.longitude;

    /// <summary>Latitude value</summary>
    public readonly decimal Latitude => this.latitude;

    /// <summary>Validates value as a longitude value.</summary>
    /// <param name="value">Value to validate.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">
    /// Thrown when <paramref name="value"/> is not valid longitude value.
    /// </exception>
    public static void ValidateLongitude(decimal value)
    {
        if (!IsValidLongitude(value))
        {
            throw new ArgumentOutOfRangeException(nameof(value), $"Value must greater than or equal to {MinLongitudeValue} and less than or equal to {MaxLongitudeValue}");
        }
    }

    /// <summary>Validates value as a latitude value.</summary>
    /// <param name="value">Value to validate.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">
    /// Thrown when <paramref name="value"/> is not valid latitude value.
    /// </exception>
    public static void ValidateLatitude(decimal value)
    {
        if (!IsValidLatitude(value))
        {
            throw new ArgumentOutOfRangeException(nameof(value), $"Value must greater than or equal to {MinLatitudeValue} and less than or equal to {MaxLatitudeValue}");
        }
    }

    /// <summary>Validates value as a longitude value.</summary>
    /// <param name="value">Value to validate.</param>
    public static bool IsValidLongitude(decimal value)
    {
        // Bounds are inclusive, so 180 and -180 pass and 180.5 fails. A value with 11 fractional
        // digits, such as 0.00000000001, fails on scale.
        var scale = DecimalHelper.GetScale(value);
        var length = DecimalHelper.CountDigitsWithCulture(value, CultureInfo.InvariantCulture);
        return scale <= MaxScale
               && value >= MinLongitudeValue
               && value <= MaxLongitudeValue
               && length >= MinDecimalPlaces
               && length <= MaxDecimalPlaces;
    }

    /// <summary>Validates value as a latitude value.</summary>
    /// <param name="value">Value to validate.</param>
    public static bool IsValidLatitude(decimal value)
    {
        // Same rules as longitude with the narrower range: 90 and -90 pass and 90.1 fails.
        var scale = DecimalHelper.GetScale(value);
        var length = DecimalHelper.CountDigitsWithCulture(value, CultureInfo.InvariantCulture);
        return scale <= MaxScale
               && value >= MinLatitudeValue
               && value <= MaxLatitudeValue
               && length >= MinDecimalPlaces
               && length <= MaxDecimalPlaces;
    }

    /// <inheritdoc/>
    public override int GetHashCode() => HashCode.Combine(this.Longitude, this.Latitude);

    /// <inheritdoc cref="object.Equals(object)"/>
    public override bool Equals(object? obj) => obj is GeoCoordinates other && this.Equals(other);

    /// <inheritdoc/>
    public bool Equals(GeoCoordinates other) => Equals(this, other);

    /// <inheritdoc/>
    public static bool Equals(GeoCoordinates x, GeoCoordinates y)
        => x.Latitude == y.Latitude && x.Longitude == y.Longitude;

    /// <inheritdoc/>
    public static bool operator ==(GeoCoordinates x, GeoCoordinates y) => Equals(x, y);

    /// <inheritdoc/>
    public static bool operator !=(GeoCoordinates x, GeoCoordinates y) => !Equals(x, y);

    /// <inheritdoc/>
    object ICloneable.Clone() => new GeoCoordinates(this);
}
