/*
 * Represents a receipt number as an unsigned 32-bit value; zero is the one value the constructor
 * rejects, because the upper bound equals uint.MaxValue. Implicit conversions go both ways with
 * uint, and equality, hashing and ordering all use the raw number. Parse, TryParse and
 * IsNumericText turn text into that number; IsNumericText is the numeric test used when
 * classifying reference receipt ids.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using WellaLio.Resources;
using VatRates;

namespace WellaLio;

public struct ReceiptNumber
    : IComparable, IComparable<ReceiptNumber>, IEquatable<ReceiptNumber>, IFormattable
{
    public static readonly ReceiptNumber One = new ReceiptNumber(1u);

    public const uint MinValue = 1;
    public const uint MaxValue = uint.MaxValue;

    /// <summary>
    /// default(ReceiptNumber) skips the constructor and holds 0, which IsValid would reject.
    /// </summary>
    private readonly uint value;

    public ReceiptNumber(ReceiptNumber number)
        : this(number.value)
    {

    }

    /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is less than <see cref="MinValue"/>.</exception>
    public ReceiptNumber(uint value)
    {
        Verify(value);

        this.value = value;
    }

    public static bool IsValid(uint value)
    {
        // The upper comparison always holds for a uint, so in practice this rejects only 0.
        return value >= MinValue && value <= MaxValue;
    }

    /// <exception cref="ArgumentOutOfRangeException"><paramref name="s"/> is invalid.</exception>
    private static void Verify(uint s)
    {
        if (!IsValid(s))
            throw new ArgumentOutOfRangeException(nameof(s));
    }

    public static implicit operator ReceiptNumber(uint value) => new ReceiptNumber(value);

    public static implicit operator uint(ReceiptNumber number) => number.value;

    public override int GetHashCode() => value.GetHashCode();

    public override bool Equals(object obj) =>
        obj is ReceiptNumber && this.Equals((ReceiptNumber)obj);

    public bool Equals(ReceiptNumber other) => Equals(this, other);

    public static bool Equals(ReceiptNumber x, ReceiptNumber y) => x.value == y.value;

    public static bool operator ==(ReceiptNumber x, ReceiptNumber y) => Equals(x, y);

    public static bool operator !=(ReceiptNumber x, ReceiptNumber y) => !Equals(x, y);

    /// <exception cref="ArgumentException"><paramref name="obj"/> is not a <see cref="ReceiptNumber"/>.</exception>
    public int CompareTo(object obj)
    {
        if (obj is ReceiptNumber)
        {
            ReceiptNumber number = (ReceiptNumber)obj;
            return CompareTo(number);
        }
        throw new ArgumentException(ValidationMessages.ArgumentIsNotReceiptNumber, nameof(obj));
    }

    public int CompareTo(ReceiptNumber other) => value.CompareTo(other.value);

    public uint ToUInt32() => value;

    /// <summary>
    /// This overload formats through InvariantFormatExtensions, while the IFormattable overload
    /// defers to the caller's provider.
    /// </summary>
    public string ToString(string format) => InvariantFormatExtensions.ToInvariantString(value, format);

    public string ToString(string format, IFormatProvider provider) =>
        value.ToString(format, provider);

    public override string ToString() => InvariantFormatExtensions.ToInvariantString(value);

    /// <exception cref="FormatException"><paramref name="s"/> is not in the correct format.</exception>
    public static ReceiptNumber Parse(string s)
    {
        uint u = uint.Parse(s, CultureInfo.InvariantCulture);

        return new ReceiptNumber(u);
    }

    /// <summary>
    /// Unlike Parse, uint.TryParse here uses the current culture; "0" and unparsable text both
    /// return false with a default result.
    /// </summary>
    public static bool TryParse(string s, out ReceiptNumber receiptNumber)
    {
        bool success = uint.TryParse(s, out uint u) && IsValid(u);
        receiptNumber = success ? new ReceiptNumber(u) : default;
        return success;
    }

    /// <summary>
    /// Runs the same test as TryParse without building the value; ReferenceReceiptId.Classify uses
    /// it to detect the numeric kind.
    /// </summary>
    internal static bool IsNumericText(string s)
    {
        return uint.TryParse(s, out uint u) && IsValid(u);
    }

    public static bool operator <(ReceiptNumber left, ReceiptNumber right) =>
        left.CompareTo(right) < 0;

    public static bool operator <=(ReceiptNumber left, ReceiptNumber right) =>
        left.CompareTo(right) <= 0;

    public static bool operator >(ReceiptNumber left, ReceiptNumber right) =>
        left.CompareTo(right) > 0;

    public static bool operator >=(ReceiptNumber left, ReceiptNumber right) =>
        left.CompareTo(right) >= 0;
}
