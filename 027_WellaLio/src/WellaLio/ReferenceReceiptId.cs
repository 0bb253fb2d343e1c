/*
 * Holds a reference to another receipt as a normalized string of one of four kinds: a GarleLia
 * receipt id, a receipt fingerprint, a valid receipt number, or other text of 1 to 44 non-control
 * characters. The constructor passes the input through Normalize, which classifies it, throws when
 * no kind fits, and uppercases the first two kinds. Equality, hashing and ordering then work
 * ordinally on that stored string. The Create overloads turn the other receipt types into text
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Resources;
using VatRates;

namespace WellaLio;

public sealed class ReferenceReceiptId
    : IEquatable<ReferenceReceiptId>, IComparable<ReferenceReceiptId>, IDeepCloneable<ReferenceReceiptId>,
            IDeepCloneable, ICloneable, IEnumerable<char>
{
    public const int MinLength = 1;
    public const int MaxLength = 44;

    private readonly string value;

    public ReferenceReceiptId(string value)
    {
        this.value = Normalize(value);
    }

    public int Length => value.Length;

    /// <summary>
    /// Accepts anything that any of the four checks accepts, so the 44-character limit binds only
    /// the free-text kind.
    /// </summary>
    public static bool IsValid(string value)
    {
        return GarleLiaReceiptId.IsValid(value) || ReceiptFingerprint.IsValid(value) ||
               ReceiptNumber.IsNumericText(value) ||
               IsValidUnknownFormat(value);
    }

    private static bool IsValidUnknownFormat(string s)
    {
        return s != null && s.Length >= MinLength && s.Length <= MaxLength 
                        // Length is inclusive above.
                        && s.All(c => !char.IsControl(c));
    }

    /// <summary>
    /// The checks run in a fixed order and the first match decides the kind, so text that passes
    /// both the GarleLia and fingerprint checks counts as GarleLia2. For example, "0" fails
    /// IsNumericText because 0 is not a valid receipt number; if the first two checks also reject
    /// it, it falls to Text2. On failure, type is still set to Text2 and false is returned.
    /// </summary>
    internal static bool Classify(string s, out ReferenceKind type)
    {
        if (GarleLiaReceiptId.IsValid(s))
        {
            type = ReferenceKind.GarleLia2;
        }
        else if (ReceiptFingerprint.IsValid(s))
        {
            type = ReferenceKind.Okp;
        }
        else if (ReceiptNumber.IsNumericText(s))
        {
            type = ReferenceKind.Number;
        }
        else if (IsValidUnknownFormat(s))
        {
            type = ReferenceKind.Text2;
        }
        else
        {
            type = ReferenceKind.Text2;
            return false;
        }

        return true;
    }

    public static string Normalize(string value)
    {
        if (value == null)
            throw new ArgumentNullException(nameof(value));

        // Classification happens before case folding, so the checks see the caller's original
        // case.
        if (!Classify(value, out var type))
            throw new ArgumentException(
                ValidationMessages.InvalidReferenceReceiptIdFormat, nameof(value));

        // Only garleLia and fingerprint forms are uppercased, so "ab12" and "AB12" in those forms
        // become equal. Number and free-text forms keep their case and compare case-sensitively.
        if (type is ReferenceKind.GarleLia2 or ReferenceKind.Okp)
        {
            value = value.ToUpperInvariant();
        }

        return value;
    }

    public bool IsGarleLiaId => GarleLiaReceiptId.IsValid(value);

    public static implicit operator ReferenceReceiptId(string value)
    {
        if (value == null) return null;
        return new ReferenceReceiptId(value);
    }

    public static implicit operator string(ReferenceReceiptId receiptId)
    {
        return receiptId == null ? null : receiptId.value;
    }

    /// <summary>
    /// value is never null after the constructor, since Normalize throws on null.
    /// </summary>
    public override int GetHashCode() => value?.GetHashCode() ?? 0;

    public override bool Equals(object obj) => this.Equals(obj as ReferenceReceiptId);

    public bool Equals(ReferenceReceiptId other) => Equals(this, other);

    public static bool Equals(ReferenceReceiptId x, ReferenceReceiptId y)
    {
        if (x is null && y is null) return true;
        if (x is null || y is null) return false;
        return string.Equals(x.value, y.value, StringComparison.Ordinal);
    }

    public static bool operator ==(ReferenceReceiptId x, ReferenceReceiptId y) => Equals(x, y);

    public static bool operator !=(ReferenceReceiptId x, ReferenceReceiptId y) => !Equals(x, y);

    /// <summary>
    /// A null other sorts before this instance; otherwise the result is the ordinal order of the
    /// normalized strings.
    /// </summary>
    public int CompareTo(ReferenceReceiptId other)
    {
        if (other is null) return +1;
        return string.Compare(value, other.value, StringComparison.Ordinal);
    }

    public override string ToString() => value;

    public ReferenceReceiptId DeepClone()
    {
        return new ReferenceReceiptId(value);
    }

    object IDeepCloneable.DeepClone() => DeepClone();

    object ICloneable.Clone() => DeepClone();

    public IEnumerator<char> GetEnumerator() => value.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    #region Static creators

    /// <summary>
    /// Uses the number's text, such as "42", which is classified again and becomes the numeric kind
    /// unless an earlier check accepts it.
    /// </summary>
    public static ReferenceReceiptId Create(ReceiptNumber number) =>
        new ReferenceReceiptId(number.ToString());

    /// <summary>
    /// The string constructor receives id through its conversion to string, so it is validated and
    /// normalized like any other text.
    /// </summary>
    public static ReferenceReceiptId Create(GarleLiaReceiptId id) =>
        new ReferenceReceiptId(id);

    public static ReferenceReceiptId Create(ReceiptFingerprint okp) =>
        new ReferenceReceiptId(okp);

    #endregion
}
