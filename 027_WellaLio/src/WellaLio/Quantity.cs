/*
 * Holds a non-negative decimal amount together with a short unit label, and the constructor checks
 * both. The amount must be at most 10,000,000 with DecimalHelper.GetScale no greater than 4. The
 * unit must be 1 to 3 characters, and null is replaced by "x". Equality and hashing compare the
 * amount and the unit ignoring case, while ordering uses the amount alone; formatting writes the
 * amount followed by the unit.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using WellaLio.Resources;
using Utilities;

namespace WellaLio;

public struct Quantity
    : IEquatable<Quantity>, IComparable<Quantity>, IFormattable
{
    public const byte MinUnitLength = 1;
    public const byte MaxUnitLength = 3;

    public const string DefaultUnit = "x";
    public const string DefaultFormat = "{0:0.####}{1}";

    public const int MinAmount = 0;
    public const int MaxAmount = +10_000_000;
    public const int AmountScale = 4;

    private readonly decimal amount;
    private readonly string unit;

    public Quantity(Quantity quantity)
        : this(quantity.Amount, quantity.Unit)
    {

    }


    public Quantity(decimal amount)
        : this(amount, unit: null)
    {

    }

    /// <exception cref="ArgumentOutOfRangeException"><paramref name="amount"/> is invalid.</exception>
    /// <exception cref="ArgumentException"><paramref name="unit"/> is invalid.</exception>
    public Quantity(decimal amount, string unit)
    {
        // Null falls back to the default unit before validation, so new Quantity(5m) gets unit
        // "x"; an empty string is not replaced and fails the length check.
        unit ??= DefaultUnit;

        if (!IsAmountValid(amount))
            throw new ArgumentOutOfRangeException(nameof(amount));

        if (!IsUnitValid(unit))
            throw new ArgumentException(ValidationMessages.InvalidQuantityUnitLength, nameof(unit));

        this.amount = DecimalHelper.TruncateToScale(amount, AmountScale);
        this.unit = unit;
    }

    public readonly decimal Amount => amount;

    public readonly string Unit => unit;

    public static bool IsAmountValid(decimal amount)
    {
        return amount >= decimal.Zero
                && amount <= (decimal)MaxAmount
                && DecimalHelper.GetScale(amount) <= AmountScale;
    }

    public static bool IsUnitValid(string unit)
    {
        return unit != null
                && unit.Length >= MinUnitLength
                && unit.Length <= MaxUnitLength;
    }

    public static implicit operator Quantity(decimal amount) => new Quantity(amount);

    public static implicit operator decimal(Quantity quantity) => quantity.Amount;

    public override int GetHashCode()
    {
        unchecked
        {
            // Only default(Quantity) has a null Unit; the lifted XOR with null then makes the
            // whole hash null, and the method returns 0.
            int? hash = -2128831035;
            hash = (hash * 16777619) ^ Amount.GetHashCode();
            hash = (hash * 16777619) ^ (Unit is null ? (int?)null : StringComparer.OrdinalIgnoreCase.GetHashCode(Unit));
            return hash.GetValueOrDefault();
        }
    }

    public override bool Equals(object obj)
        => obj is Quantity && Equals((Quantity)obj);

    public bool Equals(Quantity other)
    {
        return Equals(this, other);
    }

    public static bool Equals(Quantity x, Quantity y)
    {
        return x.Amount == y.Amount
            && string.Equals(x.Unit, y.Unit, StringComparison.OrdinalIgnoreCase);
    }

    public static bool operator ==(Quantity x, Quantity y)
    {
        return Equals(x, y);
    }

    public static bool operator !=(Quantity x, Quantity y)
    {
        return !Equals(x, y);
    }

    /// <summary>
    /// Units take no part: 2 "kg" and 2 "x" compare as 0 even though Equals returns false for them.
    /// </summary>
    public int CompareTo(Quantity other) => Amount.CompareTo(other.Amount);

    /// <summary>
    /// An empty format uses DefaultFormat. A format without '{' is a numeric format for Amount with
    /// Unit appended, so "F2" on an Amount of 3.5 with unit "kg" under invariant culture gives
    /// "3.50kg". Otherwise the format is composite, with Amount as {0} and Unit as {1}.
    /// </summary>
    public string ToString(string format, IFormatProvider provider)
    {
        if (string.IsNullOrEmpty(format))
            return ToString(provider);

        if (format.IndexOf('{') < 0)
            return Amount.ToString(format, provider) + Unit;

        return string.Format(provider, format, Amount, Unit);
    }

    public string ToString(IFormatProvider provider)
    {
        return string.Format(provider, DefaultFormat, Amount, Unit);
    }

    public override string ToString()
    {
        return ToString(CultureInfo.InvariantCulture);
    }
}
