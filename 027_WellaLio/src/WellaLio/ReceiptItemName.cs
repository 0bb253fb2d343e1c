/*
 * Wraps a receipt line name held by the Text base class. The constructor rejects null, empty or
 * over-255-character text, and any control character other than CR and LF. Equality and hashing
 * are ordinal and case-sensitive, and a null string converts implicitly to a null name rather than
 * throwing.
 */
using System;
using System.Linq;
using WellaLio.Resources;

namespace WellaLio;

public sealed class ReceiptItemName
    : Text, IDeepCloneable<ReceiptItemName>
{
    public const byte MinLength = 1;
    public const byte MaxLength = (byte)byte.MaxValue;

    /// <summary>
    /// The base constructor receives the text before Verify runs, so an invalid name throws only
    /// after the base has been given it.
    /// </summary>
    public ReceiptItemName(string text) : base(text)
    {
        Verify(text);
    }

    private static void Verify(string s)
    {
        if (!IsValid(s))
            throw new ArgumentException(ValidationMessages.ReceiptItemNameInvalid,
                                        nameof(s));
    }

    public static bool IsValid(string text)
    {
        return text != null
                && text.Length >= MinLength
                && text.Length <= MaxLength
                && text.All(IsValid);
    }

    public static bool IsValid(char c)
    {
        return !char.IsControl(c)
                // Except \r, \n
                || c == '\r'
                || c == '\n';
    }

    public static implicit operator ReceiptItemName(string value)
    {
        if (value == null) return null;
        return new ReceiptItemName(value);
    }

    public static implicit operator string(ReceiptItemName name) => name?.Value;

    /// <summary>
    /// Hashes Value with the ordinal comparer, so names that Equals treats as equal under ordinal
    /// comparison also hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(Value, StringComparer.Ordinal);
        return hash.ToHashCode();
    }

    public override bool Equals(object obj)
    {
        return this.Equals(obj as ReceiptItemName);
    }

    public bool Equals(ReceiptItemName other) => Equals(this, other);

    public static bool Equals(ReceiptItemName x, ReceiptItemName y)
    {
        if (ReferenceEquals(x, y)) return true;
        if (x is null || y is null) return false;
        return string.Equals(x.Value, y.Value, StringComparison.Ordinal);
    }

    public static bool operator ==(ReceiptItemName x, ReceiptItemName y) => Equals(x, y);

    public static bool operator !=(ReceiptItemName x, ReceiptItemName y) => !Equals(x, y);

    /// <summary>
    /// Builds a new instance from Value, which runs the same validation again.
    /// </summary>
    public ReceiptItemName DeepClone()
    {
        return new ReceiptItemName(Value);
    }
}
