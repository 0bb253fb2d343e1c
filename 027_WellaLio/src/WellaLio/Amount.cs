using System;
using System.Globalization;
using Utilities;
using WellaLio.Core.Data;

namespace WellaLio;

/// <summary>Represents an amount of money.</summary>
/// <remarks><see cref="Amount"/> is an immutable type.</remarks>
public struct Amount : IEquatable<Amount>, IComparable<Amount>, IFormattable
{
    /// <summary>
    /// Represents the minimum allowed value of the <see cref="Amount"/> type (-10,000,000).
    /// </summary>
    public const int MinValue = -10000000;

    /// <summary>
    /// Represents the maximum allowed value of the <see cref="Amount"/> type (+10,000,000).
    /// </summary>
    public const int MaxValue = 10000000;

    /// <summary>
    /// Represents the number of decimal places (2) to use with the <see cref="Amount"/> type.
    /// </summary>
    public const int Scale = 2;

    /// <summary>
    /// Always within MinValue..MaxValue with at most Scale fractional digits. default(Amount) holds
    /// zero. Equality, hashing and ordering use decimal semantics, so 1.0 and 1.00 are equal and
    /// hash alike. ToString() uses "F" with the invariant culture, so 12.5 prints as "12.50".
    /// </summary>
    private readonly decimal value;

    /// <summary>
    /// Initializes a new instance of the <see cref="Amount"/> type.
    /// </summary>
    /// <param name="amount"><see cref="Amount"/> to use for the new instance.</param>
    public Amount(Amount amount)
        : this(amount.value)
    {
        // Nothing to do here.
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="Amount"/> type.
    /// </summary>
    /// <param name="value">A <see langword="decimal"/> value to use for the new instance.</param>
    public Amount(decimal value)
    {
        // Every operator and the implicit conversion from decimal build their result through this
        // constructor, so the range check applies to results too. For example, 6000000 + 5000000
        // throws instead of producing 11000000. The limits are inclusive: 10000000 passes and
        // 10000000.01 fails. An input whose scale exceeds Scale is rejected here rather than
        // rounded.
        if (!IsValid(value))
        {
            // Multiplying by a Quantity first rounds the product to Scale digits with midpoints
            // away from zero, so 0.05 × 1.5 = 0.075 becomes 0.08 and -0.075 becomes -0.08. Only a
            // product still out of range reaches this throw. The nullable + overloads treat a null
            // operand as zero.
            throw new ArgumentOutOfRangeException(nameof(value));
        }

        this.value = DecimalHelper.TruncateToScale(value, Amount.Scale);
    }

    /// <summary>
    /// Determines whether the amount is positive.
    /// </summary>
    /// <returns>
    /// <see langword="true"/> when the amount is positive, otherwise <see langword="false"/>.
    /// </returns>
    public bool IsPositive
        => Math.Sign(value) == 1;

    /// <summary>
    /// Determines whether the amount is negative.
    /// </summary>
    /// <returns>
    /// <see langword="true"/> when the amount is negative, otherwise <see langword="false"/>.
    /// </returns>
    public bool IsNegative
        => Math.Sign(value) == -1;

    /// <summary>
    /// Determines whether the amount is zero.
    /// </summary>
    /// <returns>
    /// <see langword="true"/> when the amount is zero, otherwise <see langword="false"/>.
    /// </returns>
    public bool IsZero
        => Math.Sign(value) == 0;

    /// <summary>
    /// Validates the specified value.
    /// </summary>
    /// <param name="value">Value to validate.</param>
    /// <returns><see langword="true"/> when value is valid, otherwise <see langword="false"/>.</returns>
    public static bool IsValid(decimal value)
        => value >= MinValue
           && value <= MaxValue
           && DecimalHelper.GetScale(value) <= Scale;

    /// <summary>
    /// Creates a new instance of the <see cref="Amount"/> struct from the specified decimal value.
    /// </summary>
    /// <param name="value"><see cref="decimal"/> to use for new instance.</param>
    /// <returns>
    /// <see cref="Amount"/> holding the specified value.
    /// </returns>
    public static implicit operator Amount(decimal value)
        => new Amount(value);

    /// <summary>
    /// Multiplies an amount by quantity.
    /// </summary>
    /// <param name="amount">The amount.</param>
    /// <param name="quantity">The quantity.</param>
    /// <returns>Multiplied amount.</returns>
    public static Amount operator *(Amount amount, Quantity quantity)
        => (Amount)System.Math.Round(amount.value * quantity.Amount,
                                     Amount.Scale,
                                     MidpointRounding.AwayFromZero);

    /// <summary>
    /// Multiplies an amount by quantity.
    /// </summary>
    /// <param name="quantity">The quantity.</param>
    /// <param name="amount">The amount.</param>
    /// <returns>Multiplied amount.</returns>
    public static Amount operator *(Quantity quantity, Amount amount)
        => amount * quantity;

    /// <summary>Returns the sum of the specified amounts.</summary>
    /// <param name="x">An <see cref="Amount"/> to add.</param>
    /// <param name="y">An <see cref="Amount"/> to add.</param>
    /// <returns>The sum of <paramref name="x"/> and <paramref name="y"/>.</returns>
    public static Amount operator +(Amount x, Amount y)
        => (Amount)(x.value + y.value);

    /// <summary>Returns the sum of the specified amounts.</summary>
    /// <param name="x">An <see cref="Amount"/> or null to add.</param>
    /// <param name="y">An <see cref="Amount"/> to add.</param>
    /// <returns>The sum of <paramref name="x"/> and <paramref name="y"/>.</returns>
    public static Amount operator +(Amount? x, Amount y)
        => (Amount)((x?.value ?? decimal.Zero) + y.value);

    /// <summary>Returns the sum of the specified amounts.</summary>
    /// <param name="x">An <see cref="Amount"/> to add.</param>
    /// <param name="y">An <see cref="Amount"/> or null to add.</param>
    /// <returns>The sum of <paramref name="x"/> and <paramref name="y"/>.</returns>
    public static Amount operator +(Amount x, Amount? y)
        => (Amount)(x.value + (y?.value ?? decimal.Zero));

    /// <summary>
    /// Determines whether the first <see cref="Amount"/> is greater than the second.
    /// </summary>
    /// <param name="x"><see cref="Amount"/> to compare.</param>
    /// <param name="y"><see cref="Amount"/> to compare.</param>
    /// <returns>
    /// <see langword="true"/> when first amount is greater than the second one, otherwise <see langword="false"/>.
    /// </returns>
    public static bool operator >(Amount x, Amount y)
        => x.value > y.value;

    /// <summary>
    /// Determines whether the first <see cref="Amount"/> is less than the second.
    /// </summary>
    /// <param name="x"><see cref="Amount"/> to compare.</param>
    /// <param name="y"><see cref="Amount"/> to compare.</param>
    /// <returns>
    /// <see langword="true"/> when first amount is less than the second one, otherwise <see langword="false"/>.
    /// </returns>
    public static bool operator <(Amount x, Amount y)
        => x.value < y.value;

    /// <summary>
    /// Determines whether the first <see cref="Amount"/> is greater than or equal to the second.
    /// </summary>
    /// <param name="x"><see cref="Amount"/> to compare.</param>
    /// <param name="y"><see cref="Amount"/> to compare.</param>
    /// <returns>
    /// <see langword="true"/> when first amount is greater than or equal to the second one, otherwise <see langword="false"/>.
    /// </returns>
    public static bool operator >=(Amount x, Amount y)
        => x.value >= y.value;

    /// <summary>
    /// Determines whether the first <see cref="Amount"/> is less than or equal to the second.
    /// </summary>
    /// <param name="x"><see cref="Amount"/> to compare.</param>
    /// <param name="y"><see cref="Amount"/> to compare.</param>
    /// <returns>
    /// <see langword="true"/> when first amount is less than or equal to the second one, otherwise <see langword="false"/>.
    /// </returns>
    public static bool operator <=(Amount x, Amount y)
        => x.value <= y.value;

    /// <summary>
    /// Creates a new instance of the <see langword="decimal"/> struct from the specified Amount instance.
    /// </summary>
    /// <param name="amount"><see cref="Amount"/> to use for new instance.</param>
    public static implicit operator decimal(Amount amount)
        => amount.value;

    /// <summary>
    /// Serves as a hash function for this type.
    /// </summary>
    /// <returns>A hash code for the current <see cref="Amount"/>.</returns>
    public override int GetHashCode()
        => value.GetHashCode();

    /// <inheritdoc/>
    public override bool Equals(object? obj)
        => obj is Amount other && this.Equals(other);

    /// <summary>
    /// Determines the equality of the specified amount and <see cref="Amount"/> instance.
    /// </summary>
    /// <param name="other"><see cref="Amount"/> to compare to current one.</param>
    /// <returns>
    /// <see langword="true"/> when current instance is equal to the specified obj otherwise <see langword="false"/>.
    /// </returns>
    public bool Equals(Amount other)
        => Equals(this, other);

    /// <summary>
    /// Determines the equality of the specified <see cref="Amount"/> instances.
    /// </summary>
    /// <param name="x"><see cref="Amount"/> instance to compare.</param>
    public static bool Equals(Amount x, Amount y)
        => x.value == y.value;

    /// <summary>
    /// Determines the equality of the specified <see cref="Amount"/> instances.
    /// </summary>
    /// <param name="x"><see cref="Amount"/> instance to compare.</param>
    public static bool operator ==(Amount x, Amount y)
        => Equals(x, y);

    /// <summary>
    /// Determines the inequality of the specified <see cref="Amount"/> instances.
    /// </summary>
    /// <param name="x"><see cref="Amount"/> instance to compare.</param>
    public static bool operator !=(Amount x, Amount y)
        => !Equals(x, y);

    /// <summary><see cref="IComparable{T}.CompareTo(T)"/></summary>
    /// <param name="other"><see cref="Amount"/> instance to compare.</param>
    public int CompareTo(Amount other)
        => value.CompareTo(other.value);

    /// <summary>
    /// Converts the value of the current <see cref="Amount"/> object to
    /// its equivalent string representation using the specified culture-specific format information.
    /// </summary>
    /// <param name="format">A numeric format string.</param>
    /// <param name="formatProvider">
    /// An object that supplies culture-specific formatting information.
    /// </param>
    /// <returns>The string representation of the value of this instance, as specified by provider.</returns>
    /// <exception cref="FormatException">format is invalid.</exception>
    public string ToString(string? format, IFormatProvider? formatProvider)
        => value.ToString(format, formatProvider);

    /// <summary>
    /// Converts the value of the current <see cref="Amount"/> object to
    /// its equivalent string representation using the specified culture-specific format information.
    /// </summary>
    /// <param name="formatProvider">
    /// An object that supplies culture-specific formatting information.
    /// </param>
    /// <returns>The string representation of the value of this instance, as specified by provider.</returns>
    /// <exception cref="FormatException">format is invalid.</exception>
    public string ToString(IFormatProvider? formatProvider)
        => this.ToString("F", formatProvider);

    /// <summary>
    /// Converts the numeric value of the current <see cref="Amount"/> to its equivalent string representation.
    /// The invariant culture is used.
    /// </summary>
    /// <returns>
    /// The string representation of the value of this instance, consisting of a sequence of digits alongside an at most 2 fractional digits.
    /// </returns>
    public override string ToString()
        => this.ToString(CultureInfo.InvariantCulture);
}
