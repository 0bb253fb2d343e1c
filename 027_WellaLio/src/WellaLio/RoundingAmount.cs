/*
 * Represents a small rounding adjustment between -0.04 and 0.04 inclusive, with
 * DecimalHelper.GetScale no greater than 2. The constructor validates and stores the decimal. The
 * type then behaves as that number for comparison, equality, hashing and formatting, and converts
 * implicitly to and from decimal.
 */
using System;
using System.Globalization;
using Utilities;

namespace WellaLio;

public struct RoundingAmount :
    IEquatable<RoundingAmount>, IComparable<RoundingAmount>, IFormattable
{
    public const int Scale = 2;

    public const decimal MinValue = -0.04m;
    public const decimal MaxValue = 0.04m;

    /// <summary>
    /// default(RoundingAmount) holds 0, which is inside the range.
    /// </summary>
    private readonly decimal amount;

    public RoundingAmount(RoundingAmount amount) : this(amount.amount)
    {
    }

    /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of range or invalid.</exception>
    public RoundingAmount(decimal value)
    {
        // Out-of-range input throws rather than being clamped: 0.05m or -0.05m raise
        // ArgumentOutOfRangeException, while -0.04m and 0.04m are accepted.
        if (!IsValid(value))
            throw new ArgumentOutOfRangeException(nameof(value));

        this.amount = DecimalHelper.TruncateToScale(value, Scale);
    }

    /// <summary>
    /// The three sign properties all come from Math.Sign, so exactly one of them is true for any
    /// stored amount.
    /// </summary>
    public bool IsPositive => Math.Sign(amount) == 1;

    public bool IsNegative => Math.Sign(amount) == -1;

    public bool IsZero => Math.Sign(amount) == 0;

    public static bool IsValid(decimal value)
    {
        return value >= MinValue
                && value <= MaxValue
                && DecimalHelper.GetScale(value) <= Scale;
    }

    public static implicit operator RoundingAmount(decimal value) => new RoundingAmount(value);

    public static bool operator >(RoundingAmount x, RoundingAmount y)
    {
        return x.amount > y.amount;
    }

    public static bool operator <(RoundingAmount x, RoundingAmount y)
    {
        return x.amount < y.amount;
    }

    public static bool operator >=(RoundingAmount x, RoundingAmount y)
    {
        return x.amount >= y.amount;
    }

    public static bool operator <=(RoundingAmount x, RoundingAmount y)
    {
        return x.amount <= y.amount;
    }


    public static implicit operator decimal(RoundingAmount amount) => amount.amount;

    public override int GetHashCode() => amount.GetHashCode();

    public override bool Equals(object obj)
    {
        if (obj is RoundingAmount)
        {
            RoundingAmount otherAmount = (RoundingAmount)obj;

            return this.Equals(otherAmount);
        }

        return false;
    }

    public bool Equals(RoundingAmount other) => Equals(this, other);

    /// <summary>
    /// Decimal equality is numeric, so trailing zeros in the stored decimal do not affect the
    /// result.
    /// </summary>
    public static bool Equals(RoundingAmount x, RoundingAmount y)
    {
        return x.amount == y.amount;
    }

    public static bool operator ==(RoundingAmount x, RoundingAmount y) => Equals(x, y);

    public static bool operator !=(RoundingAmount x, RoundingAmount y) => !Equals(x, y);

    public int CompareTo(RoundingAmount other) => amount.CompareTo(other.amount);

    public string ToString(string format, IFormatProvider formatProvider) =>
        amount.ToString(format, formatProvider);

    /// <summary>
    /// Uses "F2", so under the invariant culture 0.03 prints as "0.03", -0.04 as "-0.04" and zero
    /// as "0.00".
    /// </summary>
    public string ToString(IFormatProvider formatProvider) =>
        ToString("F2", formatProvider);

    public override string ToString() => ToString(CultureInfo.InvariantCulture);
}
