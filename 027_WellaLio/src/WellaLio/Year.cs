/*
 * Represents a calendar year from 2019 to 9999 as a validated int. The constructors and the
 * implicit conversion from int throw for values outside that range, while TryParse and
 * CanParseToValidYear report failure instead. Equality, hashing and ordering use the stored int,
 * and formatting uses invariant culture unless a provider is given.
 */
using System;
using System.Globalization;
using VatRates;

namespace WellaLio {
    public struct Year : IComparable, IComparable<Year>, IEquatable<Year>, IFormattable {
        public const int MinValue = 2019;
        public const int MaxValue = 9999;

        /// <summary>
        /// default(Year) bypasses the constructor and holds 0, which lies outside the valid range.
        /// </summary>
        readonly int value;

        public Year(Year year) : this(year.value) { }

        public Year(int value) {
            Validate(value);
            this.value = value;
        }

        public static bool IsValid(int value) => value >= MinValue && value <= MaxValue;

        static void Validate(int s) {
            if (!IsValid(s)) throw new ArgumentOutOfRangeException(nameof(s));
        }

        public static implicit operator Year(int value) => new Year(value);
        public static implicit operator int(Year year) => year.value;

        #region Aplication Specific

        public override int GetHashCode() => value.GetHashCode();

        public override bool Equals(object obj) => obj is Year && Equals((Year)obj);

        public bool Equals(Year other) => Equals(this, other);

        public static bool Equals(Year x, Year y) => x.value == y.value;

        public static bool operator ==(Year x, Year y) => Equals(x, y);
        public static bool operator !=(Year x, Year y) => !Equals(x, y);

        /// <summary>
        /// Any argument that is not a boxed Year, null included, throws ArgumentException instead
        /// of returning a sign.
        /// </summary>
        public int CompareTo(object obj) => obj is Year year ? CompareTo(year) :
            throw new ArgumentException(MessageStrings.OBJ_INVALID_TYPE, nameof(obj));

        public int CompareTo(Year other) => value.CompareTo(other.value);

        /// <summary>
        /// Every valid year fits in an unsigned 16-bit value, so the cast loses nothing for 2019 to
        /// 9999.
        /// </summary>
        public ushort ToUInt16() => (ushort)value;

        public string ToString(string format) => InvariantFormatExtensions.ToInvariantString((IFormattable)value, format);
        public string ToString(string format, IFormatProvider provider) => value.ToString(format, provider);
        public override string ToString() => InvariantFormatExtensions.ToInvariantString(value);

        /// <summary>
        /// Parses with invariant culture and throws on non-numeric text or on an out-of-range year;
        /// for example, "2018" gives ArgumentOutOfRangeException.
        /// </summary>
        public static Year Parse(string s) => new Year(int.Parse(s, CultureInfo.InvariantCulture));

        /// <summary>
        /// Returns false when the text is not an int, parsed with the current culture, or when the
        /// int is outside the range, like CanParseToValidYear.
        /// </summary>
        public static bool TryParse(string s, out Year receiptNumber) {
            // IsValid runs only after a successful parse, and on failure the out value is default,
            // which holds 0.
            var success = int.TryParse(s, out var value) && IsValid(value);
            receiptNumber = success ? new Year(value) : default;
            return success;
        }

        public static bool CanParseToValidYear(string s) => int.TryParse(s, out var value) && IsValid(value);

        public static bool operator <(Year left, Year right) => left.CompareTo(right) < 0;
        public static bool operator <=(Year left, Year right) => left.CompareTo(right) <= 0;
        public static bool operator >(Year left, Year right) => left.CompareTo(right) > 0;
        public static bool operator >=(Year left, Year right) => left.CompareTo(right) >= 0;

        #endregion
    }
}
