/*
 * Holds a cash register code with a year and a month as an immutable key, with value equality and
 * hashing over those three parts. The DateTimeOffset constructor takes the year and month from the
 * offset's own date fields, without converting to UTC, and delegates to the main constructor. Only
 * the main constructor validates, and it rejects a null code.
 */
using System;

namespace WellaLio
{
    public sealed class ReceiptNumberSelector : IEquatable<ReceiptNumberSelector>
    {
        private readonly ORPCode cashRegisterCode;
        private readonly Year year;
        private readonly Month month;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptNumberSelector"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public ReceiptNumberSelector(
            ORPCode cashRegisterCode,
            DateTimeOffset dateTimeOffset)
            : this(cashRegisterCode, (Year)dateTimeOffset.Year, (Month)dateTimeOffset.Month)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptNumberSelector"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public ReceiptNumberSelector(
            ORPCode cashRegisterCode,
            Year year,
            Month month)
        {
            // Only the code is checked, so CashRegisterCode is never null once an instance exists.
            // Year and Month are stored as given.
            this.cashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
            this.year = year;
            this.month = month;
        }

        public ORPCode CashRegisterCode
        {
            get
            {
                return cashRegisterCode;
            }
        }

        public Year Year
        {
            get
            {
                return year;
            }
        }

        public Month Month
        {
            get
            {
                return month;
            }
        }

        public override int GetHashCode()
        {
            // The starting constant does not fit in int, so the cast is unchecked. Each following
            // step multiplies by a fixed constant and XORs in one part, relying on wrap-around in
            // the default unchecked context.
            int hashCode = unchecked((int)2166136261);
            hashCode = (hashCode * 16777619) ^ CashRegisterCode?.GetHashCode() ?? 0;
            hashCode = (hashCode * 16777619) ^ Year.GetHashCode();
            hashCode = (hashCode * 16777619) ^ Month.GetHashCode();
            return hashCode;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ReceiptNumberSelector);
        }

        public bool Equals(ReceiptNumberSelector other)
        {
            return Equals(this, other);
        }

        public static bool Equals(ReceiptNumberSelector x, ReceiptNumberSelector y)
        {
            // The reference check covers both the same instance and two nulls. After it, a single
            // null side means the two are unequal.
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }

            if (x is null || y is null)
            {
                return false;
            }

            // The three parts are compared with ==, so the result follows whatever equality
            // operators ORPCode, Year and Month define.
            return x.CashRegisterCode == y.CashRegisterCode &&
                   x.Year == y.Year &&
                   x.Month == y.Month;
        }

        /// <summary>
        /// Both operators route through the static Equals, so null operands give a result instead
        /// of throwing.
        /// </summary>
        public static bool operator ==(ReceiptNumberSelector x, ReceiptNumberSelector y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(ReceiptNumberSelector x, ReceiptNumberSelector y)
        {
            return !Equals(x, y);
        }
    }
}
