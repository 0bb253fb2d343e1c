/*
 * Identifies one receipt by cash register code, year, month and number. It supports value
 * equality, ordering and binary serialization through ISerializable, with GetObjectData and the
 * private constructor using matching keys. Ordering is defined only between ids of the same cash
 * register. Next steps the number, and ToReceiptNumberId drops the register code for lookups made
 * by number.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Messages;
using WellaLio.Core.Data;

namespace WellaLio
{
    [Serializable]
    [DebuggerDisplay("CashRegisterCode = {CashRegisterCode} Year = {Year} Month = {Month} Number = {Number}")]
    public sealed class ReceiptId : ISerializable, IEquatable<ReceiptId>, IComparable<ReceiptId>, IDeepCloneable<ReceiptId>
    {
        readonly ORPCode _cashRegisterCode;
        readonly Year _year;
        readonly Month _month;
        readonly ReceiptNumber _number;

        public ReceiptId(ReceiptId receiptId)
        {
            if (receiptId is null)
            {
                throw new ArgumentNullException(nameof(receiptId));
            }
            // The copy constructor deep-clones the cash register code and assigns the other three
            // values directly.
            _cashRegisterCode = receiptId.CashRegisterCode.DeepClone();
            _year = receiptId.Year;
            _month = receiptId.Month;
            _number = receiptId.Number;
        }

        public ReceiptId(ORPCode cashRegisterCode, ReceiptNumberId numberId)
            : this(cashRegisterCode: cashRegisterCode, year: numberId.Year, month: numberId.Month, number: numberId.Number)
        {
        }

        public ReceiptId(ORPCode cashRegisterCode, Year year, Month month, ReceiptNumber number)
        {
            _cashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
            _year = year;
            _month = month;
            _number = number;
        }

        /// <summary>
        /// The serialization constructor reads the values stored by GetObjectData under the
        /// property names: the code as a string, year and month as Int32, and the number as UInt32.
        /// </summary>
        ReceiptId(SerializationInfo info, StreamingContext context)
        {
            if (info is null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            _cashRegisterCode = (ORPCode)info.GetString(nameof(CashRegisterCode));
            _year = (Year)info.GetInt32(nameof(Year));
            _month = (Month)info.GetInt32(nameof(Month));
            _number = (ReceiptNumber)info.GetUInt32(nameof(Number));
        }

        public ORPCode CashRegisterCode => _cashRegisterCode;

        public Year Year => _year;

        public Month Month => _month;

        public ReceiptNumber Number => _number;

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info is null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            // These keys and types must stay in step with the serialization constructor above, or
            // deserialization fails.
            info.AddValue(nameof(CashRegisterCode), CashRegisterCode);
            info.AddValue(nameof(Year), (int)Year);
            info.AddValue(nameof(Month), (int)Month);
            info.AddValue(nameof(Number), (uint)Number);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The fields are mixed FNV-style in unchecked arithmetic, so overflow wraps
                // instead of throwing.
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ CashRegisterCode?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Year.GetHashCode();
                hash = (hash * 16777619) ^ Month.GetHashCode();
                hash = (hash * 16777619) ^ Number.GetHashCode();
                return hash;
            }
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
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }
            if (x is null || y is null)
            {
                return false;
            }
            // Equality compares the same four fields that feed GetHashCode, so equal ids hash
            // alike.
            return x.CashRegisterCode == y.CashRegisterCode &&
                   x.Year == y.Year &&
                   x.Month == y.Month &&
                   x.Number == y.Number;
        }

        public static bool operator ==(ReceiptId x, ReceiptId y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(ReceiptId x, ReceiptId y)
        {
            return !Equals(x, y);
        }

        public int CompareTo(ReceiptId other)
        {
            return CompareTo(this, other);
        }

        public static int CompareTo(ReceiptId x, ReceiptId y)
        {
            if (x is null) throw new ArgumentNullException(nameof(x));
            if (y is null) throw new ArgumentNullException(nameof(y));

            // Ids from different cash registers cannot be ordered, and comparing them throws
            // instead of returning a result.
            if (x.CashRegisterCode != y.CashRegisterCode)
            {
                throw new InvalidOperationException(Strings.RZ());
            }

            // The order is year, then month, then number. For example, year 2023 month 12 number 5
            // sorts before year 2024 month 1 number 1, because the year decides first.
            var yearResult = x.Year.CompareTo(y.Year);
            if (yearResult != 0)
            {
                return yearResult;
            }

            var monthResult = x.Month.CompareTo(y.Month);
            if (monthResult != 0)
            {
                return monthResult;
            }

            return x.Number.CompareTo(y.Number);
        }

        public ReceiptNumberId ToReceiptNumberId()
        {
            return new ReceiptNumberId(Year, Month, Number);
        }

        public ReceiptId Next()
        {
            return new ReceiptId(
                cashRegisterCode: CashRegisterCode,
                year: this.Year,
                month: this.Month,
                number: (ReceiptNumber)((uint)this.Number + 1U));
        }

        public ReceiptId DeepClone()
        {
            return new ReceiptId(this);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        public static bool operator <(ReceiptId left, ReceiptId right)
        {
            // In these operators null sorts below every id: null < x is true and null < null is
            // false. A non-null left with a null right throws, because CompareTo rejects null.
            return left is object ? left.CompareTo(right) < 0 : right is object;
        }

        public static bool operator <=(ReceiptId left, ReceiptId right)
        {
            return left is null || left.CompareTo(right) <= 0;
        }

        public static bool operator >(ReceiptId left, ReceiptId right)
        {
            return left is object && left.CompareTo(right) > 0;
        }

        public static bool operator >=(ReceiptId left, ReceiptId right)
        {
            return left is object ? left.CompareTo(right) >= 0 : right is null;
        }

        public override string ToString()
        {
            // The text leaves out the cash register code. It shows only year, month and number,
            // joined by SR.IdSeparator.
            return $"{Year}{SR.IdSeparator}{Month}{SR.IdSeparator}{Number}";
        }
    }
}
