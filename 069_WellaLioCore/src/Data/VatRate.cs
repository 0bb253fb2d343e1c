using System;
using System.Globalization;
using Adapters;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// VAT rate as a percentage from 0 to 100 inclusive, with at most two decimals. A rate of 20%
    /// is 20.00, not 0.20.
    /// </summary>
    public struct VatRate : IEquatable<VatRate>, IComparable<VatRate>, IFormattable
    {
        /// <summary>
        /// Represents number <see cref="VatRate"/> scale;
        /// </summary>
        public const byte Scale = 2;

        /// <summary>
        /// Represents minimal allowed value.
        /// </summary>
        public const decimal MinValue = decimal.Zero;

        /// <summary>
        /// Represents maximal allowed value.
        /// </summary>
        public const decimal MaxValue = 100;

        private readonly decimal _value;

        private readonly bool _none;

        /// <summary>
        /// Initializes a new instance of the <see cref="VatRate"/> struct.
        /// </summary>
        /// <param name="value">Value</param>
        public VatRate(decimal value)
        {
            if (!IsValid(value))
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }

            // The literal 2 must match Scale. IsValid has already rejected inputs with more
            // decimals.
            _value = DecimalDigits.WithScale(value, 2);
        }

        private VatRate(bool none)
        {
            _value = decimal.Zero;
            _none = none;
        }

        /// <summary>
        /// Gets the absence of a VAT rate (a non-taxable item). It differs from every rate, sorts
        /// before them and prints "--"; default(VatRate) stays the 0% rate.
        /// </summary>
        public static VatRate None => new VatRate(true);

        public bool IsNone => _none;

        /// <summary>
        /// The rate as a decimal, or null for <see cref="None"/>.
        /// </summary>
        public decimal? ToDecimal() => _none ? null : _value;

        /// <summary>
        /// No rate (a non-taxable item) is valid too.
        /// </summary>
        public static bool IsValid(decimal? value) => value is null || IsValid(value.Value);

        public static bool IsValid(decimal value)
        {
            // These bounds repeat MinValue and MaxValue as literals, so change them together.
            return value >= 0 && value <= 100 && DecimalDigits.GetScale(value) <= Scale;
        }

        /// <summary>
        /// Gets VAT free rate 0% represetned as <see cref="VatRate"/>
        /// </summary>
        public static VatRate Free => new VatRate(0);

        /// <summary>
        /// Gets reduced rate 10% represented as <see cref="VatRate"/>
        /// </summary>
        public static VatRate Reduced => new VatRate(10.00m);

        /// <summary>
        /// Gets basic rate 20% represented as <see cref="VatRate"/>
        /// </summary>
        public static VatRate Basic => new VatRate(20.00m);

        /// <summary>
        /// Obsolete aliases give the same values as Free, Reduced and Basic. Each access builds a
        /// new instance.
        /// </summary>
        [Obsolete("Please use VatRate.Free")]
        public static VatRate Zero => Free;

        [Obsolete("Please use VatRate.Reduced")]
        public static VatRate TenPercent => new VatRate(10.00m);

        [Obsolete("Please use VatRate.Basic")]
        public static VatRate TwentyPercent => new VatRate(20.00m);

        /// <summary>
        /// Throws ArgumentOutOfRangeException for values outside 0 to 100 or with more than two
        /// decimals, such as 20.005.
        /// </summary>
        public static implicit operator VatRate(decimal value)
        {
            return new VatRate(value);
        }

        public static implicit operator decimal(VatRate amount)
        {
            return amount._value;
        }

        public override int GetHashCode()
        {
            return _none ? -1 : _value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is VatRate && Equals((VatRate)obj);
        }

        public bool Equals(VatRate other)
        {
            return Equals(this, other);
        }

        public static bool Equals(VatRate x, VatRate y)
        {
            return x._none == y._none && x._value == y._value;
        }

        public static bool operator ==(VatRate x, VatRate y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(VatRate x, VatRate y)
        {
            return !Equals(x, y);
        }

        public int CompareTo(VatRate other)
        {
            return _none || other._none ? other._none.CompareTo(_none) : _value.CompareTo(other._value);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return _none ? "--" : _value.ToString(format, provider);
        }

        public string ToString(IFormatProvider provider)
        {
            return _none ? "--" : _value.ToString(provider);
        }

        public override string ToString()
        {
            // Always prints two decimals with a dot, whatever the culture. For example, 10 prints
            // as "10.00".
            var format = "F" + Scale;

            if (_none)
            {
                return "--";
            }

            return _value.ToString(format, CultureInfo.InvariantCulture);
        }

        public static bool operator <(VatRate left, VatRate right)
        {
            return left.CompareTo(right) < 0;
        }

        public static bool operator <=(VatRate left, VatRate right)
        {
            return left.CompareTo(right) <= 0;
        }

        public static bool operator >(VatRate left, VatRate right)
        {
            return left.CompareTo(right) > 0;
        }

        public static bool operator >=(VatRate left, VatRate right)
        {
            return left.CompareTo(right) >= 0;
        }
    }
}
