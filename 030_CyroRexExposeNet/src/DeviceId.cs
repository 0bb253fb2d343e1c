/*
 * Wraps a device identifier of 1 to 64 characters in a value type that validates on construction
 * and compares ordinally, so case matters. Strings convert implicitly both ways, nullable forms
 * pass null through, and the type converter sends string input through the same checked
 * constructor, so an invalid string throws FormatException wherever it enters.
 */
using System.ComponentModel;
using System.Globalization;

namespace CyroRex.Expose.Net;

[TypeConverter(typeof(DeviceIdTypeConverter))]
public readonly struct DeviceId : IEquatable<DeviceId>
{
    public const int MinLength = 1;

    public const int MaxLength = 64;

    /// <exception cref="FormatException">Invalid <paramref name="id" />.</exception>
    public DeviceId(string id)
    {
        if (!IsValid(id))
            throw new FormatException("Invalid device identifier.");

        Value = id;
    }

    public string Value { get; }

    /// <summary>
    /// The property pattern fails on null, so null, an empty string and a 65-character string all
    /// give false.
    /// </summary>
    public static bool IsValid(string id) => id is { Length: >= MinLength and <= MaxLength };

    public static implicit operator string(DeviceId id) => id.Value;

    public static implicit operator string?(DeviceId? id)
    {
        return id?.Value;
    }

    public static implicit operator DeviceId(string id) => FromString(id);

    public static implicit operator DeviceId?(string? id)
    {
        return id != null ? FromString(id) : null;
    }

    /// <summary>
    /// Checks before constructing, so invalid input yields false and a default value instead of an
    /// exception.
    /// </summary>
    public static bool TryParse(string id, out DeviceId deviceId)
    {
        if (IsValid(id))
        {
            deviceId = new DeviceId(id);
            return true;
        }

        deviceId = default;
        return false;
    }

    /// <exception cref="FormatException">Invalid <paramref name="id" />.</exception>
    public static DeviceId FromString(string id) => new(id);

    public override string ToString() => Value;

    /// <summary>
    /// Hashing and equality share the ordinal Comparer, which keeps them consistent; "Dev1" and
    /// "dev1" are different ids.
    /// </summary>
    public override int GetHashCode() => Comparer.GetHashCode(Value);

    public override bool Equals(object? obj) => obj is DeviceId i && Equals(i);

    public bool Equals(DeviceId other) => Equals(this, other);

    public static bool Equals(DeviceId left, DeviceId right) => Comparer.Equals(left.Value, right.Value);

    public static bool operator ==(DeviceId left, DeviceId right) => left.Equals(right);

    public static bool operator !=(DeviceId left, DeviceId right) => !(left == right);

    public static readonly StringComparer Comparer = StringComparer.Ordinal;
}

public sealed class DeviceIdTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
    {
        return sourceType == typeof(string);
    }

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value)
    {
        // Null maps to null, and values that are not strings fall back to the base converter.
        return value switch
        {
            string id => new DeviceId(id),
            null => null,
            _ => base.ConvertFrom(context, culture, value)
        };
    }
}
