using WellaLio.Core.Data;
using System;


namespace WellaLio.Core.Services
{
    /// <summary>
    /// Represents an object to select receipts by receipt number I.6.
    /// </summary>
    public sealed class ReceiptNumberSelector
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ReceiptNumberSelector" /> object.
        /// </summary>
        /// <param name="cashRegisterCode">Cash register code for which to select specified numbers.</param>
        /// <param name="dateTimeOffset">The moment in time for which to calculate year and month from.</param>
        public ReceiptNumberSelector(ORPCode cashRegisterCode, DateTimeOffset dateTimeOffset)
            : this(cashRegisterCode, (Year)dateTimeOffset.Year, (Month)dateTimeOffset.Month)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ReceiptNumberSelector" /> object.
        /// </summary>
        /// <param name="cashRegisterCode">Cash register code for which to select specified numbers.</param>
        /// <param name="year">The year for which to select numbers.</param>
        /// <param name="month">The month for which to select numbers.</param>
        public ReceiptNumberSelector(ORPCode cashRegisterCode, Year year, Month month)
        {
            this.CashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
            // Year and month are stored without range checks. The DateTimeOffset constructor takes
            // them from the offset's own clock, not UTC. So a moment just after local midnight on
            // the first of a month selects that month, even where UTC still falls in the previous
            // one.
            this.Year             = year;
            this.Month            = month;
        }

        /// <summary>
        /// Gets the cash register code.
        /// </summary>
        public ORPCode CashRegisterCode { get; }

        /// <summary>
        /// Gets the year.
        /// </summary>
        public Year Year { get; }

        /// <summary>
        /// Gets the month.
        /// </summary>
        public Month Month { get; }

        /// <summary>
        /// Calculates and returns hash code of this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // This uses FNV-style mixing. The offset basis 2166136261 exceeds int.MaxValue, so it
            // is cast unchecked, and the multiplications below rely on wrapping overflow.
            int hash = unchecked((int)2166136261);
            // The null branch is never reached, since the constructor rejects a null code.
            hash     = (hash * 16777619) ^ CashRegisterCode?.GetHashCode() ?? 0;
            hash     = (hash * 16777619) ^ Year.GetHashCode();
            hash     = (hash * 16777619) ^ Month.GetHashCode();

            // Selectors that are equal under Equals hash alike only if ORPCode's GetHashCode
            // agrees with its == operator.
            return hash;
        }

        /// <summary>
        /// Determines whether this object is equal to another object.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>true if this object is syntactically equal to another object; otherwise false</returns>
        public override bool Equals(object obj) => Equals(obj as ReceiptNumberSelector);

        /// <summary>
        /// Determines whether this object is equal to another object.
        /// </summary>
        /// <param name="other">The object to compare to.</param>
        /// <returns>true if this object is syntactically equal to another object; otherwise false</returns>
        public bool Equals(ReceiptNumberSelector other) => ReceiptNumberSelector.Equals(this, other);

        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="x">The first object to test.</param>
        /// <param name="y">The second object to test.</param>
        /// <returns>true if the specified objects are syntactically equal; otherwise false</returns>
        public static bool Equals(ReceiptNumberSelector x, ReceiptNumberSelector y)
        {
            // This also makes two nulls equal.
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }

            // When exactly one side is null, the selectors are unequal.
            if (x is null || y is null)
            {
                return false;
            }

            // These must stay the same fields that GetHashCode mixes in, or equal selectors could
            // land in different hash buckets.
            return x.CashRegisterCode == y.CashRegisterCode &&
                   x.Year             == y.Year             &&
                   x.Month            == y.Month;
        }

        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="x">The first object to test.</param>
        /// <param name="y">The second object to test.</param>
        /// <returns>true if the specified objects are syntactically equal; otherwise false</returns>
        public static bool operator ==(ReceiptNumberSelector x, ReceiptNumberSelector y) => ReceiptNumberSelector.Equals(x, y);

        /// <summary>
        /// Determines whether the specified objects are unequal.
        /// </summary>
        /// <param name="x">The first object to test.</param>
        /// <param name="y">The second object to test.</param>
        /// <returns>true if the specified objects are syntactically unequal; otherwise false</returns>
        public static bool operator !=(ReceiptNumberSelector x, ReceiptNumberSelector y) => !ReceiptNumberSelector.Equals(x, y);
    }
}
