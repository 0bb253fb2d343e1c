using System;
using System.Globalization;
using CyroRex.Math;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// A discount in percent, from 0 to 100 inclusive with at most two decimal places. Cast to decimal it gives the
    /// percent (20 for 20 %); <see cref="DiscountRateExtensions.ToDecimal"/> gives the fraction (0.2), and
    /// <see cref="FromDecimal"/> takes one. A null rate counts as no discount.
    /// </summary>
    public sealed class DiscountRate :
        IEquatable<DiscountRate>,
        IComparable<DiscountRate>,
        IFormattable
    {
        /// <summary>
        /// The decimal places count in value.
        /// </summary>
        public const Byte Scale = 2;

        public static readonly Decimal MinValue = 0M;
        public static readonly Decimal MaxValue = 100M;

        public static readonly DiscountRate Zero = new DiscountRate(0M);

        private readonly Decimal value;

        public DiscountRate(Decimal value)
        {
            if (!IsValid(value))
                throw new ArgumentOutOfRangeException(nameof(value), value, null);

            this.value = value;
        }

        public static Boolean IsValid(Decimal value)
        {
            return value >= MinValue
                && value <= MaxValue
                && value.GetNormalizedScale() <= Scale;
        }

        /// <summary>
        /// Creates the rate from a fraction (0.375 gives 37.50 %), rounded to the scale.
        /// </summary>
        public static DiscountRate FromDecimal(Decimal fraction)
        {
            return new DiscountRate((fraction * 100M).RoundTo(Scale, MidpointRounding.AwayFromZero));
        }

        public static implicit operator DiscountRate(Decimal value)
        {
            return new DiscountRate(value);
        }

        public static implicit operator Decimal(DiscountRate rate)
        {
            return rate is null ? 0M : rate.value;
        }

        public override Int32 GetHashCode()
        {
            return value.GetHashCode();
        }

        public override Boolean Equals(Object obj)
        {
            return obj is DiscountRate rate && Equals(rate);
        }

        public Boolean Equals(DiscountRate other)
        {
            return Equals(this, other);
        }

        public static Boolean Equals(DiscountRate x, DiscountRate y)
        {
            return (Decimal)x == (Decimal)y;
        }

        public static Boolean operator ==(DiscountRate x, DiscountRate y)
        {
            return Equals(x, y);
        }

        public static Boolean operator !=(DiscountRate x, DiscountRate y)
        {
            return !Equals(x, y);
        }

        public Int32 CompareTo(DiscountRate other)
        {
            return value.CompareTo((Decimal)other);
        }

        public String ToString(String format, IFormatProvider provider)
        {
            return value.ToString(format, provider);
        }

        public override String ToString()
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }

    public static class DiscountRateExtensions
    {
        /// <summary>
        /// The rate as a fraction: 20 % gives 0.2, and a null rate 0.
        /// </summary>
        public static Decimal ToDecimal(this DiscountRate rate)
        {
            return (Decimal)rate / 100M;
        }
    }
}
