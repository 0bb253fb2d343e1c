using System;
using System.Collections;
using System.Collections.Generic;
using CyroRex.Collections.Generic;
using static WellaLio.Patterns;

namespace WellaLio;

/// <summary>IČO - Identifikačné číslo organizácie.</summary>
public sealed class ICO : IEquatable<ICO>,
                          IComparable<ICO>,
                          IDeepCloneable<ICO>,
                          IDeepCloneable,
                          ICloneable,
                          IEnumerable<char>
{
    /// <summary>
    /// Always holds the normalized form, never the old form, so an old-form input is stored two
    /// characters longer.
    /// </summary>
    private readonly string value;

    /// <summary>
    /// Minimum length of a <see cref="ICO"/> instance.
    /// </summary>
    public const int MinLength = 8;

    /// <summary>
    /// Maximum length of a <see cref="ICO"/> instance.
    /// </summary>
    public const int MaxLength = 12;

    /// <summary>Creates new instance of <see cref="ICO"/>.</summary>
    /// <param name="value">Value.</param>
    /// <exception cref="ArgumentNullException">Thrown if value is <see langword="null"/>.</exception>
    /// <exception cref="ArgumentException">Thrown if value isn't valid.</exception>
    public ICO(string value)
    {
        // Checked separately so that null gives ArgumentNullException rather than the
        // ArgumentException from Validate.
        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        // Runs before the field is assigned. It only decides acceptance, and Normalize produces
        // the stored value.
        Validate(value);

        // Stores the value in its normalized form.
        this.value = Normalize(value);
    }

    /// <summary>Length of ICO.</summary>
    public int Length => this.value.Length;

    /// <summary>Determines whether the specified value is a valid IČO.</summary>
    /// <param name="value">A value to validate.</param>
    /// <returns><see langword="true"/> when value is valid, otherwise <see langword="false"/>.</returns>
    public static bool IsValid(string? value) => IsNew(value) || IsOld(value);

    private static bool IsOld(string? s) => s is not null && OldIcoRegex.IsMatch(s);

    private static bool IsNew(string? s) => s is not null && NewIcoRegex.IsMatch(s);

    private void Validate(string s)
    {
        if (IsOld(s))
        {
            // An old-form value is accepted only if "20" plus the value also matches the new form.
            // The prefix changes only this local copy.
            s = "20" + s; // Prefix an old-format IČO.
        }

        if (!IsNew(s))
        {
            throw new ArgumentException(ValidationMessageFormat.IDNOrgNr, nameof(s));
        }
    }

    /// <summary>Normalizes ICO.</summary>
    /// <param name="value">Input to normalize.</param>
    public static string Normalize(string value)
    {
        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        // The new form is tested first, so a value matching both patterns is returned unprefixed.
        if (IsNew(value))
        {
            return value;
        }

        if (IsOld(value))
        {
            // The same prefix Validate applies, so every value Validate accepts normalizes to a
            // new-form string.
            return @"20" + value;
        }

        throw new ArgumentException(ValidationMessageFormat.IDNOrgNr, nameof(value));
    }

    /// <summary><![CDATA[Casts value of type string to ICO type.]]]></summary>
    /// <param name="value"><see cref="string"/> value to cast.</param>
    public static implicit operator ICO?(string? value)
        => value is null ? null : new ICO(value);

    /// <summary><![CDATA[Casts ICO type to string.]]]></summary>
    /// <param name="ico"><see cref="ICO"/> value to cast.</param>
    public static implicit operator string?(ICO? ico)
        => ico is null ? null : ico.value;

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        // Hashed with OrdinalIgnoreCase to match Equals, so values that differ only in letter case
        // share a hash code.
        var hashCode = new HashCode();
        hashCode.Add(value, StringComparer.OrdinalIgnoreCase);
        return hashCode.ToHashCode();
    }


    /// <inheritdoc cref="object.Equals(object)"/>
    public override bool Equals(object? obj) => Equals(this, obj as ICO);

    /// <inheritdoc cref="object.Equals(object)"/>
    public bool Equals(ICO? other) => Equals(this, other);

    /// <inheritdoc cref="object.Equals(object)"/>
    /// <param name="x">First ICO to compare.</param>
    /// <param name="y">Second ICO to compare.</param>
    public static bool Equals(ICO? x, ICO? y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        if (x is null || y is null)
        {
            return false;
        }

        // Compares normalized values, so an old-form input and its "20"-prefixed new form are
        // equal.
        return x.value.Equals(y.value, StringComparison.OrdinalIgnoreCase);
    }

    /// <inheritdoc cref="object.Equals(object)"/>
    /// <param name="x">First ICO to compare.</param>
    /// <param name="y">Second ICO to compare.</param>
    public static bool operator ==(ICO? x, ICO? y) => Equals(x, y);

    /// <inheritdoc cref="object.Equals(object)"/>
    /// <param name="x">First ICO to compare.</param>
    /// <param name="y">Second ICO to compare.</param>
    public static bool operator !=(ICO? x, ICO? y) => !Equals(x, y);

    /// <inheritdoc/>
    /// <param name="other">Other ICO to compare.</param>
    public int CompareTo(ICO? other)
    {
        // Null sorts before every instance.
        if (other is null)
        {
            return 1;
        }

        return string.Compare(value, other.value, StringComparison.OrdinalIgnoreCase);
    }

    /// <inheritdoc/>
    public override string ToString() => value;


    /// <inheritdoc/>
    public IEnumerator<char> GetEnumerator() => this.value.GetEnumerator();

    /// <inheritdoc/>
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Returns a new instance of <see cref="ICO"/> with value from <see langword="this"/> instance.
    /// </summary>
    /// <returns>New instace of <see cref="ICO"/> with value from <see langword="this"/> instance.</returns>
    public ICO DeepClone() => new ICO(value);

    /// <inheritdoc/>
    object IDeepCloneable.DeepClone() => DeepClone();

    /// <inheritdoc/>
    object ICloneable.Clone() => DeepClone();
}
