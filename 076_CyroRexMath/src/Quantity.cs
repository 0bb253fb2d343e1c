using System;
using System.Globalization;

namespace CyroRex.Math
{
    /// <summary>
    /// An amount tagged with a unit label (e.g. "ks", "kg"). Arithmetic and ordering between two
    /// quantities require the same unit (compared ignoring case) and throw otherwise.
    /// </summary>
    public struct Quantity
        : IComparable<Quantity>,
          IEquatable<Quantity>,
          IFormattable
    {
        /// <summary>
        /// Creates a quantity with a null unit. It equals only other null-unit quantities, not ones
        /// with an empty unit.
        /// </summary>
        public Quantity(decimal amount)
            : this(amount, null)
        {
        }

        public Quantity(decimal amount, string unit)
        {
            this.Amount = amount;
            this.Unit = unit;
        }

        public decimal Amount { get; }

        public string Unit { get; }

        public static Quantity operator -(Quantity q) => new Quantity(-q.Amount, q.Unit);

        public static Quantity operator +(Quantity q1, Quantity q2)
        {
            ThrowOnUnitMismatch(q1, q2);

            // The result keeps the left operand's unit spelling, so "kg" + "KG" gives a "kg"
            // quantity.
            return new Quantity(q1.Amount + q2.Amount, q1.Unit);
        }

        public static Quantity operator -(Quantity q1, Quantity q2)
        {
            ThrowOnUnitMismatch(q1, q2);

            return new Quantity(q1.Amount - q2.Amount, q1.Unit);
        }

        /// <summary>
        /// Operations with a plain decimal never check a unit and keep q's unit, e.g. (5 kg) + 2
        /// gives 7 kg.
        /// </summary>
        public static Quantity operator +(Quantity q, decimal d) => new Quantity(q.Amount + d, q.Unit);

        public static Quantity operator -(Quantity q, decimal d) => new Quantity(q.Amount - d, q.Unit);

        public static Quantity operator *(Quantity q, decimal d) => new Quantity(q.Amount * d, q.Unit);

        public static Quantity operator *(decimal d, Quantity q) => q * d;

        public static Quantity operator /(Quantity q, decimal d)
        {
            if (d == decimal.Zero)
            {
                throw new DivideByZeroException();
            }

            return new Quantity(q.Amount / d, q.Unit);
        }

        public static bool operator >(Quantity q1, Quantity q2) => q1.CompareTo(q2) > 0;

        public static bool operator <(Quantity q1, Quantity q2) => q1.CompareTo(q2) < 0;

        public static bool operator >=(Quantity q1, Quantity q2) => q1.CompareTo(q2) >= 0;

        public static bool operator <=(Quantity q1, Quantity q2) => q1.CompareTo(q2) <= 0;

        public static bool operator ==(Quantity q1, Quantity q2) => q1.Equals(q2);

        public static bool operator !=(Quantity q1, Quantity q2) => !q1.Equals(q2);

        /// <summary>
        /// Throws on a unit mismatch, so &lt;, &gt;, &lt;= and &gt;= throw for different units,
        /// while == just returns false.
        /// </summary>
        public int CompareTo(Quantity other)
        {
            ThrowOnUnitMismatch(this, other);

            return this.Amount.CompareTo(other.Amount);
        }

        /// <summary>
        /// Units are compared ignoring case. Amounts compare by value, so 1.0 kg equals 1.00 kg. A
        /// null unit differs from an empty one, although both print the same.
        /// </summary>
        public bool Equals(Quantity other) =>
            this.Amount == other.Amount && string.Equals(this.Unit, other.Unit, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object? obj) => obj is Quantity other && this.Equals(other);

        /// <summary>
        /// The unit is upper-cased so "kg" and "KG" hash alike, matching the case-insensitive
        /// Equals.
        /// </summary>
        public override int GetHashCode() =>
            HashCode.Combine(this.Amount, this.Unit?.ToUpperInvariant());

        public override string ToString() => this.ToString(null, CultureInfo.CurrentCulture);

        /// <summary>
        /// With a null or empty unit only the amount is printed. Otherwise a space separates them,
        /// e.g. "5 kg".
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) =>
            string.IsNullOrEmpty(this.Unit)
                ? this.Amount.ToString(format, formatProvider)
                : this.Amount.ToString(format, formatProvider) + " " + this.Unit;

        private static void ThrowOnUnitMismatch(Quantity first, Quantity second)
        {
            if (!string.Equals(first.Unit, second.Unit, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException($"Unit mismatch: '{first.Unit}' and '{second.Unit}'.");
            }
        }
    }
}
