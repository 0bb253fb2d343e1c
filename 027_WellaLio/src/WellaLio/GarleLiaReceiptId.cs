using System;
using System.Collections;
using System.Collections.Generic;
using CyroRex.Collections.Generic;

namespace WellaLio;

/// <summary>Identifier of a receipt registered in the garleLia system.</summary>
public sealed class GarleLiaReceiptId : IEquatable<GarleLiaReceiptId>,
                                     IComparable<GarleLiaReceiptId>,
                                     IDeepCloneable<GarleLiaReceiptId>,
                                     IDeepCloneable,
                                     ICloneable,
                                     IEnumerable<char>
{
    /// <summary>Expected length of <see cref="GarleLiaReceiptId"/>.</summary>
    public const int ValueLength = 34;

    /// <summary>
    /// Stored exactly as given and never null once constructed.
    /// </summary>
    private readonly string value;

    /// <summary>Initializes new instance of <see cref="GarleLiaReceiptId"/>.</summary>
    /// <param name="value">The value.</param>
    public GarleLiaReceiptId(string value)
    {
        // Checked separately so that null gives ArgumentNullException rather than the
        // ArgumentException from Validate.
        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        Validate(value);

        this.value = value;
    }

    /// <summary>Length of garleLia receipt id.</summary>
    public int Length => value.Length;

    /// <summary>Checks, whether the specified value is valid.</summary>
    /// <param name="value">A value to validate.</param>
    /// <returns>
    /// <see langword="true"/> when value is valid garleLia receipt identifier, otherwise <see langword="false"/>.
    /// </returns>
    public static bool IsValid(string? value) => IsV1(value) || IsV2(value);

    /// <summary>
    /// A value is accepted when it matches either pattern. Both receipt identifier forms are valid,
    /// and IsValid tries this one first.
    /// </summary>
    private static bool IsV1(string? s) => s is not null && Patterns.GarleLiaReceiptIdRegex.IsMatch(s);

    private static bool IsV2(string? s) => s is not null && Patterns.GarleLiaReceiptIdV2Regex.IsMatch(s);

    private static void Validate(string s)
    {
        if (!IsValid(s))
        {
            throw new ArgumentException(Patterns.ValidationMessageFormat.GarleLiaReceiptId, nameof(s));
        }
    }

    /// <summary>
    /// Casts <see cref="string"/> value to <see cref="GarleLiaReceiptId"/> type.
    /// </summary>
    /// <param name="value"><see cref="string"/> value to cast.</param>
    /// <exception cref="ArgumentNullException">Thrown when value is null.</exception>
    /// <exception cref="ArgumentException">Thrown when id is in invalid format.</exception>
    public static implicit operator GarleLiaReceiptId?(string? value)
        => value is null ? null : new GarleLiaReceiptId(value);

    /// <summary>Casts <see cref="GarleLiaReceiptId"/> value to <see cref="string"/> type.</summary>
    /// <param name="id"><see cref="GarleLiaReceiptId"/> value to cast.</param>
    public static implicit operator string?(GarleLiaReceiptId? id)
        => id is null ? null : id.value;

    /// <inheritdoc/>
    public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(this.value);

    /// <inheritdoc/>
    public override bool Equals(object? obj) => Equals(this, obj as GarleLiaReceiptId);

    /// <inheritdoc/>
    public bool Equals(GarleLiaReceiptId? other) => Equals(this, other);

    /// <inheritdoc/>
    public static bool Equals(GarleLiaReceiptId? x, GarleLiaReceiptId? y)
    {
        // Also covers two nulls, which compare equal. One null against an instance is unequal.
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        if (x is null || y is null)
        {
            return false;
        }

        // Letter case is ignored, so identifiers differing only in case are equal and compare as
        // 0.
        return x.value.Equals(y.value, StringComparison.OrdinalIgnoreCase);
    }

    /// <inheritdoc/>
    public static bool operator ==(GarleLiaReceiptId? x, GarleLiaReceiptId? y) => Equals(x, y);

    /// <inheritdoc/>
    public static bool operator !=(GarleLiaReceiptId? x, GarleLiaReceiptId? y) => !Equals(x, y);

    /// <inheritdoc/>
    /// <param name="other">Other GarleLiaReceiptId to compare.</param>
    public int CompareTo(GarleLiaReceiptId? other)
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

    /// <summary>
    /// Returns a new instance of <see cref="GarleLiaReceiptId"/> with value from <see langword="this"/> instance.
    /// </summary>
    /// <returns>New instace of <see cref="GarleLiaReceiptId"/> with value from <see langword="this"/> instance.</returns>
    public GarleLiaReceiptId DeepClone() => new GarleLiaReceiptId(value);

    /// <inheritdoc/>
    object IDeepCloneable.DeepClone() => DeepClone();

    /// <inheritdoc/>
    object ICloneable.Clone() => DeepClone();

    /// <inheritdoc/>
    public IEnumerator<char> GetEnumerator() => value.GetEnumerator();

    /// <inheritdoc/>
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
