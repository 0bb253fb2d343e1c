/*
 * Calendar year limited to 2019 through 9999, with implicit conversions to and from int, ordering,
 * formatting and parsing. Every constructor and every conversion from int validates the range and
 * throws ArgumentOutOfRangeException outside it, while TryParse and CanParseToValidYear report
 * failure without throwing.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using VatRates;

namespace WellaLio.Core.Data
{
    public struct Year : IEquatable<Year>, IComparable, IComparable<Year>, IFormattable
    {
        public const int MinValue = 2019;

        public const int MaxValue = 9999;

        /// <summary>
        /// default(Year) skips the constructor and holds 0, below MinValue.
        /// </summary>
        private readonly int _value;

        public Year(Year year) : this(year._value)
        {
        }
        
        public Year(int value)
        {
            EnsureValueIsValid(value);

            _value = value;
        }

        public static bool IsValid(int value)
        {
            return value >= MinValue && value <= MaxValue;
        }

        private static void EnsureValueIsValid(int value)
        {
            if (!IsValid(value))
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }
        }

        public static implicit operator Year(int value)
        {
            return new Year(value);
        }

        public static implicit operator int(Year year)
        {
            return year._value;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is Year && Equals((Year)obj);
        }

        public bool Equals(Year other)
        {
            return Equals(this, other);
        }

        public static bool Equals(Year x, Year y)
        {
            return x._value == y._value;
        }

        public static bool operator ==(Year x, Year y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(Year x, Year y)
        {
            return !Equals(x, y);
        }

        /// <summary>
        /// Anything that is not a Year, null included, gives ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Year)
            {
                var other = (Year)obj;
                return CompareTo(other);
            }

            throw new ArgumentException("Not Year.", nameof(obj));
        }

        public int CompareTo(Year other)
        {
            return _value.CompareTo(other._value);
        }

        /// <summary>
        /// The cast cannot lose data for a constructed value, since 9999 is below the ushort
        /// maximum of 65535.
        /// </summary>
        public ushort ToUInt16()
        {
            return (ushort)_value;
        }

        public string ToString(string format)
        {
            return _value.ToInvariantString(format);
        }
        
        public string ToString(string format, IFormatProvider provider)
        {
            return _value.ToString(format, provider);
        }

        public override string ToString()
        {
            return _value.ToInvariantString();
        }

        /// <summary>
        /// Parses with the invariant culture. A malformed number throws FormatException or
        /// OverflowException from int.Parse, and a well-formed out-of-range value such as "2018"
        /// throws ArgumentOutOfRangeException from the constructor.
        /// </summary>
        public static Year Parse(string s)
        {
            var value = int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);

            return new Year(value);
        }

        /// <summary>
        /// Fails without throwing for text that is not an int or is out of range, e.g. "2018", and
        /// then sets the output to default, whose value is 0. Unlike Parse, int.TryParse here uses
        /// the current culture.
        /// </summary>
        public static bool TryParse(string s, [Out] out Year receiptNumber)
        {
            var result = int.TryParse(s, out var value) && IsValid(value);

            receiptNumber = result == false
                ? default
                : new Year(value);

            return result;
        }

        /// <summary>
        /// Applies the same test as TryParse without producing a Year.
        /// </summary>
        public static bool CanParseToValidYear(string s)
        {
            return int.TryParse(s, out var value) && IsValid(value);
        }

        public static bool operator <(Year left, Year right)
        {
            return left.CompareTo(right) < 0;
        }

        public static bool operator <=(Year left, Year right)
        {
            return left.CompareTo(right) <= 0;
        }

        public static bool operator >(Year left, Year right)
        {
            return left.CompareTo(right) > 0;
        }

        public static bool operator >=(Year left, Year right)
        {
            return left.CompareTo(right) >= 0;
        }
    }
}
