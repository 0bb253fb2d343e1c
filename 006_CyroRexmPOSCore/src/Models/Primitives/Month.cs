/*
 * Wraps a month number and enforces the range 1 to 12 on construction. It converts implicitly to
 * and from int, so calendar code such as new DateTime(year, month, 1) can take a Month directly.
 * Equality, ordering, formatting and parsing all act on the underlying integer, and the parse
 * helpers reuse IsValid to reject out-of-range numbers.
 */
using System;

namespace CyroRex.mPOS.Core.Models.Primitives
{
    public struct Month : IComparable, IComparable<Month>, IEquatable<Month>, IFormattable
    {
        public const int MinValue = 1;
        public const int MaxValue = 12;

        /// <summary>
        /// default(Month) holds 0, which bypasses Validate and lies outside MinValue to MaxValue.
        /// This includes the value that TryParse returns on failure.
        /// </summary>
        readonly int value;

        public Month(Month month)
            : this(month.value)
        {
        }
        public Month(int value)
        {
            Validate(value);

            this.value = value;
        }

        public static bool IsValid(int value)
        {
            if (value < MinValue)
                return false;
            if (value > MaxValue)
                return false;

            return true;
        }

        static void Validate(int value)
        {
            if (!IsValid(value))
                throw new ArgumentOutOfRangeException(nameof(value));
        }

        #region Operators
        /// <summary>
        /// The conversion goes through the validating constructor, so an assignment such as Month m
        /// = 13 compiles but throws ArgumentOutOfRangeException at runtime.
        /// </summary>
        public static implicit operator Month(int value)
        {
            return new Month(value);
        }

        public static implicit operator int(Month month)
        {
            return month.value;
        }
        #endregion

        #region Equality
        public override int GetHashCode()
        {
            return this.value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return (obj is Month) && this.Equals((Month)obj);
        }
        public bool Equals(Month other)
        {
            return Month.Equals(this, other);
        }
        public static bool Equals(Month x, Month y)
        {
            return (x.value == y.value);
        }

        public static bool operator ==(Month x, Month y)
        {
            return Month.Equals(x, y);
        }
        public static bool operator !=(Month x, Month y)
        {
            return !Month.Equals(x, y);
        }
        #endregion

        #region Ordering
        /// <summary>
        /// Any argument that is not a boxed Month throws instead of being ordered first, and that
        /// includes null.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Month)
            {
                Month other = (Month)obj;
                return this.CompareTo(other);
            }
            else
            {
                throw new ArgumentException("Object is not Month.", "obj");
            }
        }
        public int CompareTo(Month other)
        {
            return this.value.CompareTo(other.value);
        }
        #endregion

        #region String Representation
        public string ToString(string format)
        {
            return this.value.ToString(format);
        }
        public string ToString(string format, IFormatProvider provider)
        {
            return this.value.ToString(format, provider);
        }
        /// <summary>
        /// Formats the bare integer, so March prints as "3". Use the format overload with "D2" to
        /// get "03".
        /// </summary>
        public override string ToString()
        {
            return this.value.ToString();
        }
        #endregion

        /// <summary>
        /// int.Parse throws for text that is not a number or does not fit an int. Text that parses
        /// but falls outside 1 to 12, such as "13", then throws from the constructor.
        /// </summary>
        public static Month Parse(string s)
        {
            var number = int.Parse(s);
            return new Month(number);
        }
        /// <summary>
        /// Returns false both for text that is not a number and for numbers that fail IsValid, so
        /// "13" and "abc" both yield false.
        /// </summary>
        public static bool TryParse(string s, out Month receiptNumber)
        {
            var result = int.TryParse(s, out int number) && Month.IsValid(number);
            receiptNumber = result ? new Month(number) : default(Month);
            return result;
        }
        public static bool CanParseToValidMonth(string s)
        {
            return int.TryParse(s, out int i) && Month.IsValid(i);
        }
    }
}
