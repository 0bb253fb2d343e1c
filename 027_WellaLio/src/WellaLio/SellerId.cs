/*
 * Holds a seller identifier of 1 to 50 characters from a restricted ASCII set, checked with a
 * regular expression in the constructor. Equality, hashing and ordering ignore case, while
 * ToString and the implicit string conversion return the text as given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WellaLio.Resources;

namespace WellaLio;

public sealed class SellerId
    : IEquatable<SellerId>, IComparable<SellerId>, IDeepCloneable<SellerId>,
            IDeepCloneable, ICloneable, IEnumerable<char>
{
    public const byte MinLength = 1;
    public const byte MaxLength = 50;

    private readonly string value;

    public SellerId(string value)
    {
        // Null gets ArgumentNullException here; Verify would otherwise report it as an
        // ArgumentException.
        if (value == null) throw new ArgumentNullException(nameof(value));
        Verify(value);
        this.value = value;
    }

    public int Length => value.Length;

    public static bool IsValid(string value)
    {
        // The character class admits space (0x20) through '|' (0x7C) plus '~' (0x7E). It leaves
        // out '}' (0x7D), control characters and anything outside ASCII, and the quantifier
        // resolves to {1,50}.
        return value != null &&
               Regex.IsMatch(value, $@"^[\x20-\x7C\x7E]{{{MinLength},{MaxLength}}}$");
    }

    private static void Verify(string s)
    {
        if (!IsValid(s))
            throw new ArgumentException(ValidationMessages.SellerIdContainsIllegalCharacters,
                                        nameof(s));
    }

    public static implicit operator SellerId(string value)
    {
        if (value == null) return null;
        return new SellerId(value);
    }

    public static implicit operator string(SellerId SellerId)
    {
        return SellerId == null ? null : SellerId.value;
    }

    /// <summary>
    /// Hashes with OrdinalIgnoreCase, so "ab1" and "AB1", which Equals treats as equal, also hash
    /// alike.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(value, StringComparer.OrdinalIgnoreCase);
        return hash.ToHashCode();
    }

    public override bool Equals(object obj) => obj is SellerId && this.Equals(obj as SellerId);

    public bool Equals(SellerId other) => Equals(this, other);

    public static bool Equals(SellerId x, SellerId y)
    {
        if (x is null && y is null) return true;
        if (x is null || y is null) return false;
        return string.Equals(x.value, y.value, StringComparison.OrdinalIgnoreCase);
    }

    public static bool operator ==(SellerId x, SellerId y) => Equals(x, y);

    public static bool operator !=(SellerId x, SellerId y) => !Equals(x, y);

    /// <summary>
    /// A null other sorts before this instance; otherwise the order is ordinal with case ignored,
    /// so "abc" and "ABC" compare as 0.
    /// </summary>
    public int CompareTo(SellerId other)
    {
        if (other is null) return +1;
        return string.Compare(value, other.value, StringComparison.OrdinalIgnoreCase);
    }

    public override string ToString() => value;

    #region IDeepCloneable

    public SellerId DeepClone() => new SellerId(value);

    object IDeepCloneable.DeepClone() => DeepClone();

    #region ICloneable

    object ICloneable.Clone() => DeepClone();

    #endregion

    #endregion

    #region IEnumerable

    public IEnumerator<char> GetEnumerator() => value.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    #endregion
}
