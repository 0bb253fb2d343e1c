/*
 * Identifies a receipt by cash register code, year, month and number, with value equality,
 * ordering within one cash register, binary serialization and stepping to the next number.
 * Equality and hashing use all four parts. Ordering compares year, then month, then number, and
 * refuses identifiers from different cash registers.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using App.Text;

namespace WellaLio.Core.Data
{
    [Serializable]
    [DebuggerDisplay("CashRegisterCode = {CashRegisterCode} Year = {Year} Month = {Month} Number = {Number}")]
    public sealed class ReceiptId : ISerializable, IEquatable<ReceiptId>, IComparable<ReceiptId>
    {
        private readonly ORPCode _cashRegisterCode;
        private readonly Year _year;
        private readonly Month _month;
        private readonly ReceiptNumber _number;

        /// <summary>
        /// Splits a ReceiptNumberId into its year, month and number and delegates to the main
        /// constructor.
        /// </summary>
        public ReceiptId(ORPCode cashRegisterCode, ReceiptNumberId numberId) : this(cashRegisterCode, numberId.Year, numberId.Month, numberId.Number)
        {
        }

        /// <summary>
        /// Only the cash register code is null-checked here; year, month and number are taken as
        /// given.
        /// </summary>
        public ReceiptId(ORPCode cashRegisterCode, Year year, Month month, ReceiptNumber number)
        {
            _cashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
            _year = year;
            _month = month;
            _number = number;
        }

        /// <summary>
        /// Serialization constructor that reads the same four StringTable keys GetObjectData
        /// writes, so a key change must be made in both places.
        /// </summary>
        private ReceiptId(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            _cashRegisterCode = (ORPCode)info.GetString(StringTable.GetString096());
            _year = (Year)info.GetInt32(StringTable.GetString148());
            _month = (Month)info.GetInt32(StringTable.GetString149());
            _number = (ReceiptNumber)info.GetUInt32(StringTable.GetString150());
        }

        public ORPCode CashRegisterCode => _cashRegisterCode;

        public Year Year => _year;

        public Month Month => _month;

        public ReceiptNumber Number => _number;

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue(StringTable.GetString096(), (object)CashRegisterCode);
            info.AddValue(StringTable.GetString148(), (int)Year);
            info.AddValue(StringTable.GetString149(), (int)Month);
            info.AddValue(StringTable.GetString150(), (uint)Number);
        }

        /// <summary>
        /// Mixes all four parts that Equals compares with multiply-then-XOR steps in unchecked
        /// arithmetic, so overflow wraps instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
#pragma warning disable RECS0025 // Non-readonly field referenced in 'GetHashCode()'
            unchecked
            {
                int hash = (int)2166136261;

                hash = (hash * 16777619) ^ CashRegisterCode?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Year.GetHashCode();
                hash = (hash * 16777619) ^ Month.GetHashCode();
                hash = (hash * 16777619) ^ Number.GetHashCode();

                return hash;
            }
#pragma warning restore RECS0025 // Non-readonly field referenced in 'GetHashCode()'
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ReceiptId);
        }

        public bool Equals(ReceiptId other)
        {
            return Equals(this, other);
        }

        public static bool Equals(ReceiptId x, ReceiptId y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            {
                return false;
            }

            return x.CashRegisterCode == y.CashRegisterCode
                   && x.Year == y.Year
                   && x.Month == y.Month
                   && x.Number == y.Number;
        }

        public static bool operator ==(ReceiptId x, ReceiptId y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(ReceiptId x, ReceiptId y)
        {
            return !Equals(x, y);
        }

        /// <summary>
        /// Both arguments must be non-null and share a cash register code. Within the same year, an
        /// earlier month sorts first even when its number is 900 and the other's is 1, because the
        /// month decides before the number is looked at.
        /// </summary>
        public int CompareTo(ReceiptId other)
        {
            return CompareTo(this, other);
        }

        public static int CompareTo(ReceiptId x, ReceiptId y)
        {
            if (ReferenceEquals(x, null))
            {
                throw new ArgumentNullException(nameof(x));
            }

            if (ReferenceEquals(y, null))
            {
                throw new ArgumentNullException(nameof(y));
            }

            if (x.CashRegisterCode != y.CashRegisterCode)
            {
                throw new InvalidOperationException("Cannot compare receipts with different cash register codes");
            }

            int compare = x.Year.CompareTo(y.Year);
            if (compare != 0) return compare;

            compare = x.Month.CompareTo(y.Month);
            if (compare != 0) return compare;

            return x.Number.CompareTo(y.Number);
        }

        public ReceiptNumberId ToReceiptNumberId()
        {
            return new ReceiptNumberId(Year, Month, Number);
        }

        /// <summary>
        /// Increments only the number and keeps year and month, e.g. number 41 becomes 42 in the
        /// same month; no rollover to another month happens here.
        /// </summary>
        public ReceiptId Next()
        {
            return new ReceiptId(CashRegisterCode, Year, Month, (ReceiptNumber)((uint)Number + 1));
        }

        /// <summary>
        /// A null left side is less than any non-null right side and not less than null. A non-null
        /// left side with a null right side reaches CompareTo, which throws ArgumentNullException.
        /// </summary>
        public static bool operator <(ReceiptId left, ReceiptId right)
        {
            return ReferenceEquals(left, null) ? !ReferenceEquals(right, null) : left.CompareTo(right) < 0;
        }

        /// <summary>
        /// A null left side is always &lt;= anything, including null.
        /// </summary>
        public static bool operator <=(ReceiptId left, ReceiptId right)
        {
            return ReferenceEquals(left, null) || left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// A null left side is never greater.
        /// </summary>
        public static bool operator >(ReceiptId left, ReceiptId right)
        {
            return !ReferenceEquals(left, null) && left.CompareTo(right) > 0;
        }

        /// <summary>
        /// A null left side is &gt;= only another null.
        /// </summary>
        public static bool operator >=(ReceiptId left, ReceiptId right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.CompareTo(right) >= 0;
        }
    }
}
