using System;
using System.Globalization;

namespace WellaLio.Core.Data {
	/// <summary>
	/// Represents tax month.
	/// </summary>
	public struct Month : IComparable, IComparable<Month>, IEquatable<Month>, IFormattable {
		#region Fields

		public const int MinValue = 1;
		public const int MaxValue = 12;

		/// <summary>
		/// default(Month) holds 0, which is outside 1..12, because a struct's default skips the
		/// constructor.
		/// </summary>
		private readonly int _value;

		#endregion

		#region Constructors

		/// <exception cref="ArgumentOutOfRangeException"><paramref name="month"/> is out of valid range</exception>
		public Month(Month month) : this(month._value) { }

		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of valid range</exception>
		public Month(int value) {
			Validate(value);

			_value = value;
		}
        #endregion

		#region Validators

		/// <summary>
		/// Determines whether instance of <see cref="int"/> is a valid <see cref="Month"/>.
		/// </summary>
		public static bool IsValid(int value) {
			return (MinValue <= value) && (value <= MaxValue);
		}

		private static void Validate(int value) {
			if (!IsValid(value)) {
				throw new ArgumentOutOfRangeException(nameof(value));
			}
		}

		#endregion

        #region Converters

        /// <summary>
        /// This conversion is implicit, yet it throws ArgumentOutOfRangeException outside 1..12,
        /// e.g. for 13.
        /// </summary>
        public static implicit operator Month(int value) {
			return new Month(value);
		}

		public static implicit operator int(Month month) {
			return month._value;
		}

		#endregion

		#region Equality members

		public override int GetHashCode() {
			return _value.GetHashCode();
		}

		public override bool Equals(object obj) {
			return (obj is Month) && Equals((Month)obj);
		}

		public bool Equals(Month other) {
			return Equals(this, other);
		}

		public static bool Equals(Month x, Month y) {
			return x._value == y._value;
		}

        public static bool operator == (Month x, Month y) {
			return Equals(x, y);
		}

        public static bool operator != (Month x, Month y) {
			return !Equals(x, y);
		}

		#endregion

		#region IComparable<T>

		/// <summary>
		/// Throws ArgumentException for null or any non-Month object instead of ordering it.
		/// </summary>
		public int CompareTo(object obj) {
			if (obj is Month) {
				var month = (Month) obj;
				return CompareTo(month);
			}

			throw new ArgumentException("Object is not a Month", nameof(obj));
		}

		public int CompareTo(Month other) {
			return _value.CompareTo(other._value);
		}

		#endregion

		#region ToString() methods

		public byte ToByte() {
			// The cast loses nothing for values 1..12.
			return (byte) _value;
		}

		public string ToString(string format) {
			// The invariant culture applies when no provider is given.
			return ToString(format, CultureInfo.InvariantCulture);
		}

		public string ToString(string format, IFormatProvider provider) {
			return _value.ToString(format, provider);
		}

		public override string ToString() {
			return _value.ToInvariantString();
		}

		#endregion

		#region Parse() and TryParse() methods

		/// <summary>
		/// Converts the specified string representation of month to its <see cref="Month"/> equivalent.
		/// </summary>
		public static Month Parse(string s) {
			// Unparsable text throws FormatException or OverflowException. Numbers outside 1..12,
			// e.g. "13", throw ArgumentOutOfRangeException.
			var value = Int32.Parse(s, CultureInfo.InvariantCulture);
			return new Month(value);
		}

		/// <summary>
		/// Converts the specified string representation of month to its <see cref="Month"/> equivalent.
		/// A return value indicates whether the conversion succeeded.
		/// </summary>
		public static bool TryParse(string s, out Month receiptNumber) {
			// Parses with the current culture, unlike Parse, which uses the invariant culture.
			var success = Int32.TryParse(s, out var internalResult) && IsValid(internalResult);

			receiptNumber = success
				? new Month(internalResult)
				: default(Month);

			return success;
		}

		/// <summary>
		/// Indicates whether the specified input can be parsed to a valid <see cref="Month"/>.
		/// </summary>
		public static bool CanParseToValidMonth(string s) {
			// Returns false both for text that is not an integer and for integers outside 1..12,
			// so "0" and "13" both give false.
			return Int32.TryParse(s, out var internalResult) && IsValid(internalResult);
		}

		#endregion

		#region Relational operators

		/// <summary>
		/// Determines whether one specified Month is less than another specified Month.
		/// </summary>
		public static bool operator <(Month left, Month right) {
			// Ordering follows the month number, 1 through 12.
			return left.CompareTo(right) < 0;
		}

		/// <summary>
		/// Determines whether one specified Month object is less than or equal another specified Month.
		/// </summary>
		public static bool operator <=(Month left, Month right) {
			return left.CompareTo(right) <= 0;
		}

		/// <summary>
		/// Determines whether one specified Month object is greater than another specified Month.
		/// </summary>
		public static bool operator >(Month left, Month right) {
			return left.CompareTo(right) > 0;
		}

		/// <summary>
		/// Determines whether one specified Month object is greater than or equal another specified Month.
		/// </summary>
		public static bool operator >=(Month left, Month right) {
			return left.CompareTo(right) >= 0;
		}

		#endregion
	}
}
