using System;
using System.Collections;
using System.Collections.Generic;
using CyroRex.Collections.Generic;
using static WellaLio.Patterns;

namespace WellaLio;

/// <summary>IČ DPH - identifikačné číslo pre daň z pridanej hodnoty Slovenská republika.</summary>
public sealed class ICDPH : IEquatable<ICDPH>,
                            IComparable<ICDPH>,
                            IDeepCloneable<ICDPH>,
                            IDeepCloneable,
                            ICloneable,
                            IEnumerable<char>
{
    /// <summary>
    /// Minimum length of a <see cref="ICDPH"/> instance.
    /// </summary>
    public const int MinLength = 10;

    /// <summary>
    /// Maximum length of a <see cref="ICDPH"/> instance.
    /// </summary>
    public const int MaxLength = 12;

    /// <summary>
    /// Stored exactly as given and never null once constructed. Equality and ordering ignore letter
    /// case.
    /// </summary>
    private readonly string value;

    /// <summary>Creates new instance of <see cref="ICDPH"/>.</summary>
    /// <param name="value">Value.</param>
    public ICDPH(string value)
    {
        // Checked separately so that null gives ArgumentNullException rather than the
        // ArgumentException from Validate.
        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        // IsValid accepts a match of IcdPhRegex or any value that DistinguishedNameParts accepts,
        // so a value in the DistinguishedNameParts form is also taken here.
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
            throw new ArgumentException(ValidationMessageFormat.ValueAddedTaxIdentificationNumber,
                                        nameof(s));
        }
    }

    /// <summary>Length of ICDPH.</summary>
    public int Length => value.Length;

    /// <summary>Determines whether the specified value is a valid IČ DPH.</summary>
    /// <param name="value">A value to validate.</param>
    /// <returns><see langword="true"/> when value is valid, otherwise <see langword="false"/>.</returns>
    public static bool IsValid(string? value)
        => value is not null && (IcdPhRegex.IsMatch(value) || DistinguishedNameParts.IsValid(value));

    /// <summary><![CDATA[Casts value of type string to ICDPH type.]]]></summary>
    /// <param name="value"><see cref="string"/> value to cast.</param>
    public static implicit operator ICDPH?(string? value)
        => value is null ? null : new ICDPH(value);

    /// <summary><![CDATA[Casts ICDPH type to string.]]]></summary>
    /// <param name="icDph"><see cref="ICDPH"/> value to cast.</param>
    public static implicit operator string?(ICDPH? icDph) => icDph?.value;

    /// <inheritdoc/>
    public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(this.value);

    /// <summary><![CDATA[Determines whether the specified, is equal to this instance.]]]></summary>
    /// <param name="obj">The obj to compare.</param>
    public override bool Equals(object? obj) => Equals(this, obj as ICDPH);

    /// <inheritdoc/>
    public bool Equals(ICDPH? other) => Equals(this, other);

    /// <inheritdoc/>
    /// <param name="x">First object to compare.</param>
    /// <param name="y">Second object to compare.</param>
    public static bool Equals(ICDPH? x, ICDPH? y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        if (x is null || y is null)
        {
            return false;
        }

        // Letter case is ignored, so values differing only in case are equal.
        return x.value.Equals(y.value, StringComparison.OrdinalIgnoreCase);
    }

    /// <inheritdoc/>
    /// <param name="x">First object to compare.</param>
    /// <param name="y">Second object to compare.</param>
    public static bool operator ==(ICDPH? x, ICDPH? y) => Equals(x, y);

    /// <inheritdoc/>
    /// <param name="x">First object to compare.</param>
    /// <param name="y">Second object to compare.</param>
    public static bool operator !=(ICDPH? x, ICDPH? y) => !Equals(x, y);

    /// <inheritdoc/>
    /// <param name="other">An object to compare with this instance.</param>
    public int CompareTo(ICDPH? other)
    {
        // Unlike ICO, DistinguishedNameParts and GarleLiaReceiptId, a null argument throws here
        // instead of sorting first.
        if (other is null)
        {
            throw new ArgumentNullException(nameof(other));
        }

        return string.Compare(value, other.value, StringComparison.OrdinalIgnoreCase);
    }

    /// <inheritdoc/>
    public override string ToString() => this.value;

    /// <summary>Creates new instance of <see cref="ICDPH"/> from specified <paramref name="dic"/>.</summary>
    /// <param name="dic">DIC value.</param>
    /// <returns>New instance of <see cref="ICDPH"/>.</returns>
    public static ICDPH Create(DistinguishedNameParts dic)
    {
        // Checked first because the value is interpolated into the new string.
        if (dic is null)
        {
            throw new ArgumentNullException(nameof(dic));
        }

        // Prefixes "SK" to the DistinguishedNameParts value, so "1234567890" becomes
        // "SK1234567890". The result still goes through the constructor and throws if IsValid
        // rejects it.
        return new ICDPH($"SK{dic}");
    }

    /// <inheritdoc/>
    public ICDPH DeepClone() => new ICDPH(value);

    /// <inheritdoc/>
    object IDeepCloneable.DeepClone() => DeepClone();

    /// <inheritdoc/>
    object ICloneable.Clone() => DeepClone();

    /// <inheritdoc/>
    public IEnumerator<char> GetEnumerator() => value.GetEnumerator();

    /// <inheritdoc/>
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
