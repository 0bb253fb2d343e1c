/*
 * A validated VAT rate: a decimal from 0 to 100 inclusive whose normalized scale is at most Scale,
 * checked on construction and on implicit conversion from decimal, then compared, hashed and
 * formatted through the wrapped decimal.
 */
using System;
using System.Globalization;
using JetBrains.Annotations;
using CyroRex.Math;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Models
{
    public struct VatRate :
        IEquatable<VatRate>,
        IComparable<VatRate>,
        IFormattable
    {
        /// <summary>
        /// The decimal places count in value.
        /// </summary>
        public const Byte Scale = 2;

        public static readonly Decimal MinValue = 0M;
        public static readonly Decimal MaxValue = 100M;

        private readonly Decimal value;

        public VatRate(Decimal value)
        {
            // Out-of-range values such as 150M or -1M throw ArgumentOutOfRangeException with a
            // formatted message; default(VatRate) skips this constructor and holds 0, which is in
            // range.
            if (!IsValid(value)) {
                var message = String.Format(ValidationMessages.InvalidVatRateFormat, value);

                throw new ArgumentOutOfRangeException(nameof(value), message);
            }

            this.value = value;
        }

        [PublicAPI]
        public static Boolean IsValid(Decimal value)
        {
            return value >= MinValue
                && value <= MaxValue
                && value.GetNormalizedScale() <= Scale;
        }

        /// <summary>
        /// Because this calls the validating constructor, assigning an invalid decimal such as 101M
        /// to a VatRate throws at the conversion.
        /// </summary>
        public static implicit operator VatRate(Decimal value)
        {
            return new VatRate(value);
        }

        public static implicit operator Decimal(VatRate amount)
        {
            return amount.value;
        }

        public override Int32 GetHashCode()
        {
            return value.GetHashCode();
        }

        public override Boolean Equals(Object obj)
        {
            if (obj is VatRate vatRate) {
                return Equals(vatRate);
            }

            return false;
        }

        public Boolean Equals(VatRate other)
        {
            return Equals(this, other);
        }

        public static Boolean Equals(VatRate x, VatRate y)
        {
            // Decimal equality ignores trailing zeros, so 19.5M and 19.50M are equal, and their
            // decimal hash codes match as GetHashCode requires.
            return x.value == y.value;
        }

        public static Boolean operator ==(VatRate x, VatRate y)
        {
            return Equals(x, y);
        }

        public static Boolean operator !=(VatRate x, VatRate y)
        {
            return !Equals(x, y);
        }

        public Int32 CompareTo(VatRate other)
        {
            return value.CompareTo(other.value);
        }

        public String ToString(String format, IFormatProvider provider)
        {
            return value.ToString(format, provider);
        }

        public String ToString(IFormatProvider provider)
        {
            // Unlike the parameterless overload, this keeps the stored scale: 19.50M prints as
            // "19.50" and 7M as "7".
            return value.ToString(provider);
        }

        public override String ToString()
        {
            // Invariant culture and a fixed pattern give two decimals with a dot whatever the
            // current culture: 7M becomes "7.00".
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
