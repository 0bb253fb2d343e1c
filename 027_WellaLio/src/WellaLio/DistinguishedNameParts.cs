using System;
using System.Collections;
using System.Collections.Generic;
using CyroRex.Collections.Generic;
using static WellaLio.Patterns;

namespace WellaLio;

/// <summary><![CDATA[[DIČ - Danové identifikační číslo]]]> Slovenská republika.</summary>
public sealed class DistinguishedNameParts : IEquatable<DistinguishedNameParts>,
                          IComparable<DistinguishedNameParts>,
                          IDeepCloneable<DistinguishedNameParts>,
                          IDeepCloneable,
                          ICloneable,
                          IEnumerable<char>
{
    /// <summary>
    /// Minimum length of a <see cref="DistinguishedNameParts"/> instance.
    /// </summary>
    public const byte MinLength = 10;

    /// <summary>
    /// Maximum length of a <see cref="DistinguishedNameParts"/> instance.
    /// </summary>
    public const byte MaxLength = 10;

    internal const string TenDigitPattern = "[0-9]{10}";

    /// <summary>
    /// Stored exactly as given, never null once constructed. Letter case is kept, but equality,
    /// hashing and ordering ignore it.
    /// </summary>
    private readonly string value;

    /// <summary>Creates new instance of <see cref="DistinguishedNameParts"/>.</summary>
    /// <param name="value">Value.</param>
    public DistinguishedNameParts(string value)
    {
        // Checked separately so that null gives ArgumentNullException rather than the
        // ArgumentException from Validate.
        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        // The accepted format is decided entirely by DicRegex.
        Validate(value);

        this.value = value;
    }

    /// <summary>Validates input.</summary>
    /// <param name="s">The value to be validated.</param>
    /// <exception cref="ArgumentException">Thrown if value is in invalid format.</exception>
    private static void Validate(string s)
    {
        if (!IsValid(s))
        {
            throw new ArgumentException(ValidationMessageFormat.SlovakEconomicIdentificationNumber,
                                        nameof(s));
        }
    }

    /// <summary>Length of DIC.</summary>
    public int Length => value.Length;

    /// <summary>Determines whether the specified value is a valid DIČ.</summary>
    /// <param name="value">A value to validate.</param>
    /// <returns><see langword="true"/> when value is valid, otherwise <see langword="false"/>.</returns>
    public static bool IsValid(string? value) => value is not null && DicRegex.IsMatch(value);

    /// <summary><![CDATA[Casts value of type string to DIC type.]]]></summary>
    /// <param name="value"><see cref="string"/> value to cast.</param>
    public static implicit operator DistinguishedNameParts?(string? value)
        => value is null ? null : new DistinguishedNameParts(value);

    /// <summary><![CDATA[Casts DIC type to string.]]]></summary>
    /// <param name="dic"><see cref="DistinguishedNameParts"/> value to cast.</param>
    public static implicit operator string?(DistinguishedNameParts? dic) => dic?.value;

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        // Hashed with OrdinalIgnoreCase to match Equals, so values that differ only in letter case
        // share a hash code and the same dictionary key.
        var hashCode = new HashCode();
        hashCode.Add(value, StringComparer.OrdinalIgnoreCase);
        return hashCode.ToHashCode();
    }


    /// <inheritdoc cref="object.Equals(object)"/>
    public override bool Equals(object? obj) => Equals(this, obj as DistinguishedNameParts);

    /// <inheritdoc cref="object.Equals(object)"/>
    public bool Equals(DistinguishedNameParts? other) => Equals(this, other);

    /// <inheritdoc cref="object.Equals(object)"/>
    /// <param name="x">First DIC to compare.</param>
    /// <param name="y">Second DIC to compare.</param>
    public static bool Equals(DistinguishedNameParts? x, DistinguishedNameParts? y)
    {
        // Also covers two nulls, which compare equal.
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        // A single null is never equal to an instance.
        if (x is null || y is null)
        {
            return false;
        }

        return x.value.Equals(y.value, StringComparison.OrdinalIgnoreCase);
    }

    /// <inheritdoc cref="object.Equals(object)"/>
    /// <param name="x">First DIC to compare.</param>
    /// <param name="y">Second DIC to compare.</param>
    public static bool operator ==(DistinguishedNameParts? x, DistinguishedNameParts? y) => Equals(x, y);

    /// <inheritdoc cref="object.Equals(object)"/>
    /// <param name="x">First DIC to compare.</param>
    /// <param name="y">Second DIC to compare.</param>
    public static bool operator !=(DistinguishedNameParts? x, DistinguishedNameParts? y) => !Equals(x, y);

    /// <inheritdoc/>
    /// <param name="other">Other DIC to compare.</param>
    public int CompareTo(DistinguishedNameParts? other)
    {
        // Null sorts before every instance.
        if (other is null)
        {
            return 1;
        }

        return string.Compare(value, other.value, StringComparison.OrdinalIgnoreCase);
    }

    /// <inheritdoc/>
    public override string ToString() => this.value;

    /// <inheritdoc/>
    public DistinguishedNameParts DeepClone() => new DistinguishedNameParts(value);

    /// <inheritdoc/>
    object IDeepCloneable.DeepClone() => DeepClone();

    /// <inheritdoc/>
    object ICloneable.Clone() => DeepClone();

    /// <inheritdoc/>
    public IEnumerator<char> GetEnumerator() => this.value.GetEnumerator();

    /// <inheritdoc/>
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
