/*
 * Unit price held as a decimal from -10,000,000 to 10,000,000 with at most six decimal places. The
 * constructor and the implicit conversion from decimal throw ArgumentOutOfRangeException outside
 * that. Multiplying by a Quantity gives an Amount rounded to two places, and equality, ordering
 * and hashing all work on the stored decimal.
 */
using System;
using System.Globalization;
using Adapters;

namespace WellaLio.Core.Data
{
    public struct UnitPriceAmount : IEquatable<UnitPriceAmount>, IComparable<UnitPriceAmount>, IFormattable
    {
        /// <summary>
        /// Represents minimal allowed value.
        /// </summary>
        public const int MinValue = -10000000;

        /// <summary>
        /// Represents maximal allowed value.
        /// </summary>
        public const int MaxValue = 10000000;

        /// <summary>
        /// Represents number <see cref="UnitPriceAmount"/> scale;
        /// </summary>
        public const int Scale = 6;

        /// <summary>
        /// default(UnitPriceAmount) skips the constructor and holds zero, which is within range.
        /// </summary>
        private readonly decimal _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitPriceAmount"/> struct.
        /// </summary>
        /// <param name="unitPriceAmount">Value</param>
        public UnitPriceAmount(UnitPriceAmount unitPriceAmount) : this(unitPriceAmount._value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitPriceAmount"/> struct.
        /// </summary>
        /// <param name="value">Value</param>
        public UnitPriceAmount(decimal value)
        {
            // Validation runs before anything is stored, so an invalid value never becomes an
            // instance; the stored value passes through DecimalDigits.WithScale with Scale.
            if (!IsValid(value))
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }

            _value = DecimalDigits.WithScale(value, Scale);
        }

        /// <summary>
        /// Returns true if value is positive
        /// </summary>
        public bool IsPositive => Math.Sign(_value) == 1;

        /// <summary>
        /// Returns true if value is negative
        /// </summary>
        public bool IsNegative => Math.Sign(_value) == -1;

        /// <summary>
        /// Returns true if value is zero
        /// </summary>
        public bool IsZero => Math.Sign(_value) == 0;

        public static bool IsValid(decimal value)
        {
            // Both bounds are inclusive, so 10000000 passes and 10000000.01 fails; the scale check
            // compares DecimalDigits.GetScale with Scale.
            return value >= MinValue && value <= MaxValue && DecimalDigits.GetScale(value) <= Scale;
        }

        /// <summary>
        /// This conversion is implicit, yet it throws for invalid input just as the constructor
        /// does.
        /// </summary>
        public static implicit operator UnitPriceAmount(decimal value)
        {
            return new UnitPriceAmount(value);
        }

        public static Amount operator *(UnitPriceAmount unitPriceAmount, Quantity quantity)
        {
            // Rounds the product to two places with midpoints away from zero. For example,
            // 0.333333 times quantity amount 3 gives 0.999999 and then 1.00, and 1.005 times 1
            // gives 1.01 rather than 1.00.
            return (Amount)Math.Round(unitPriceAmount._value * quantity.Amount, 2, MidpointRounding.AwayFromZero);
        }

        public static Amount operator *(Quantity quantity, UnitPriceAmount unitPriceAmount)
        {
            return unitPriceAmount * quantity;
        }

        public static bool operator >(UnitPriceAmount x, UnitPriceAmount y)
        {
            return x._value > y._value;
        }

        public static bool operator <(UnitPriceAmount x, UnitPriceAmount y)
        {
            return x._value < y._value;
        }

        public static bool operator >=(UnitPriceAmount x, UnitPriceAmount y)
        {
            return x._value >= y._value;
        }

        public static bool operator <=(UnitPriceAmount x, UnitPriceAmount y)
        {
            return x._value <= y._value;
        }

        public static implicit operator decimal(UnitPriceAmount unitPriceAmount)
        {
            return unitPriceAmount._value;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is UnitPriceAmount && Equals((UnitPriceAmount)obj);
        }

        public bool Equals(UnitPriceAmount other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Decimal equality ignores trailing zeros, so 1.5 and 1.50 compare equal, and
        /// decimal.GetHashCode keeps equal values hashing alike.
        /// </summary>
        public static bool Equals(UnitPriceAmount x, UnitPriceAmount y)
        {
            return x._value == y._value;
        }

        public static bool operator ==(UnitPriceAmount x, UnitPriceAmount y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(UnitPriceAmount x, UnitPriceAmount y)
        {
            return !Equals(x, y);
        }

        public int CompareTo(UnitPriceAmount other)
        {
            return _value.CompareTo(other._value);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return _value.ToString(format, formatProvider);
        }

        public override string ToString()
        {
            // The "F" format with the invariant culture shows two decimals, so 1.234567 prints as
            // "1.23"; the IFormattable overload accepts another format.
            return _value.ToString("F", CultureInfo.InvariantCulture);
        }
    }
}
