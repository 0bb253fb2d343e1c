/*
 * Holds a software identifier as a string of 40 hexadecimal digits, checked by a regular
 * expression in the constructor. Equality, hashing and ordering ignore letter case. ToString
 * returns the digits uppercased, while the implicit string conversion returns them as stored.
 * Create derives an identifier from product information by joining five fields with
 * CharConstants.Comma and passing the text to Hashing.Sha1HexFromString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using WellaLio.Resources;
using Utilities;
using WellaLio.Core.Data;

namespace WellaLio;

public sealed class SWID
    : IEquatable<SWID>, IComparable<SWID>, IDeepCloneable<SWID>, IDeepCloneable, ICloneable, IEnumerable<char>
{
    public const byte ValueLength = 40;
    private readonly string value;

    public SWID(string value)
    {
        // Null is rejected separately so that it gets ArgumentNullException instead of the
        // ArgumentException from Verify.
        if (value == null) throw new ArgumentNullException(nameof(value));

        Verify(value);

        this.value = value;
    }

    public int Length => value.Length;

    public static bool IsValid(string value)
    {
        // The interpolated pattern resolves to ^[a-fA-F0-9]{40}$, because the tripled braces yield
        // literal braces around ValueLength.
        return value != null &&
                Regex.IsMatch(value, $@"^[a-fA-F0-9]{{{ValueLength}}}$");
    }

    private static void Verify(string s)
    {
        if (!IsValid(s))
            throw new ArgumentException(ValidationMessages.SWIDContainsIllegalCharacters,
                                        nameof(s));
    }

    public static implicit operator SWID(string value)
    {
        if (value == null) return null;
        return new SWID(value);
    }

    public static implicit operator string(SWID swId)
    {
        return swId == null ? null : swId.value;
    }

    /// <summary>
    /// Uppercasing before hashing gives values that differ only in letter case the same hash,
    /// matching the case-insensitive Equals.
    /// </summary>
    public override int GetHashCode() => value.ToUpperInvariant().GetHashCode();

    public override bool Equals(object obj) => this.Equals(obj as SWID);

    public bool Equals(SWID other) => Equals(this, other);

    public static bool Equals(SWID x, SWID y)
    {
        if (x is null && y is null) return true;
        if (x is null || y is null) return false;
        return string.Equals(x.value, y.value, StringComparison.OrdinalIgnoreCase);
    }

    public static bool operator ==(SWID x, SWID y) => Equals(x, y);

    public static bool operator !=(SWID x, SWID y) => !Equals(x, y);

    public int CompareTo(SWID other)
    {
        if (other is null) return +1;
        return string.Compare(value, other.value, StringComparison.OrdinalIgnoreCase);
    }

    public override string ToString() => value.ToUpperInvariant();

    #region Static creators

    /// <summary>
    /// The hash text goes through the SWID constructor, so it must pass the 40-hex-digit check or
    /// ArgumentException is thrown.
    /// </summary>
    public static SWID Create(GarleLiaProductInfo garleLiaProductInfo)
    {
        if (garleLiaProductInfo is null)
            throw new ArgumentNullException(nameof(garleLiaProductInfo));

        var encoding = Encoding.UTF8;
        var data = GetHashAlgorithmData(garleLiaProductInfo);
        var hash = Hashing.Sha1HexFromString(data, encoding);

        return new SWID(hash);
    }

    /// <exception cref="ArgumentNullException"><paramref name="productInfo"/> is <see langword="null"/>.</exception>
    private static string GetHashAlgorithmData(GarleLiaProductInfo productInfo)
    {
        if (productInfo is null)
            throw new ArgumentNullException(nameof(productInfo));

        // The field order is part of the hashed text: swapping any two fields changes that text
        // and so, in general, the identifier.
        return string.Join(CharConstants.Comma.ToString(), new[] { productInfo.VendorName,
                        productInfo.PPEKK.Name, productInfo.CHDU.Name,
                        productInfo.PPEKK.Version, productInfo.CHDU.Version });
    }

    #endregion

    #region IDeepCloneable

    public SWID DeepClone() => new SWID(value);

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
