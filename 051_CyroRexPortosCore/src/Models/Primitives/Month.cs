using System;

namespace CyroRex.Portos.Core.Models.Primitives
{
	/// <summary>
	/// Represents a month used with datetime.
	/// </summary>
	public struct Month : IComparable, IComparable<Month>, IEquatable<Month>, IFormattable
	{
		/// <summary>
		/// Minimal numeric value of this type.
		/// </summary>
		public const int MinValue = 1;

		/// <summary>
		/// Maximal numeric value of this type.
		/// </summary>
		public const int MaxValue = 12;

		private readonly int value;

		/// <summary>
		/// Creates a new instance of <see cref="Month"/> type from the specified
		/// <paramref name="month"/>.
		/// </summary>
		/// <param name="month">The value to copy to the newly created <see cref="Month"/> instance.</param>
		public Month(Month month) : this(month.value)
		{
		}

		/// <summary>
		/// Creates a new instance of <see cref="Month"/> type from the specified
		/// <paramref name="value"/>.
		/// </summary>
		/// <param name="value">The value to wrap with <see cref="Month"/> instance.</param>
		public Month(int value)
		{
			// Valid values are 1 to 12. The constructors reject 0 and 13 with
			// ArgumentOutOfRangeException.
			Validate(value);
			this.value = value;
		}

		/// <summary>
		/// Checks if the <paramref name="value"/> can be represented by the current type.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool IsValid(int value) => value >= MinValue && value <= MaxValue;

		/// <exception cref="ArgumentOutOfRangeException"></exception>
		private static void Validate(int value)
		{
			if (!IsValid(value))
			{
				throw new ArgumentOutOfRangeException(nameof(value));
			}
		}

		/// <exception cref="ArgumentOutOfRangeException"></exception>
		public static implicit operator Month(int value) => new Month(value);

		/// <summary>
		/// Converting from int goes through the validating constructor, so the implicit conversion
		/// from 13 throws.
		/// </summary>
		public static implicit operator int (Month month) => month.value;

		public override int GetHashCode() => value.GetHashCode();

		public override bool Equals(object obj) => obj is Month number && Equals(number);

		public bool Equals(Month other) => Equals(this, other);

		public static bool Equals(Month x, Month y) => x.value == y.value;


		public static bool operator ==(Month x, Month y) => Equals(x, y);
		public static bool operator !=(Month x, Month y) => !Equals(x, y);

		public int CompareTo(object obj)
		{
			if (obj is Month number)
			{
				return CompareTo(number);
			}
			throw new ArgumentException($"Object is not {nameof(Month)}.", nameof(obj));
		}

		public int CompareTo(Month other) => value.CompareTo(other.value);


		public string ToString(string format) => value.ToString(format);
		public string ToString(string format, IFormatProvider provider) => value.ToString(format, provider);

		public override string ToString() => value.ToString();

		/// <exception cref="ArgumentNullException"></exception>
		/// <exception cref="FormatException"></exception>
		/// <exception cref="OverflowException"></exception>
		/// <exception cref="ArgumentOutOfRangeException"></exception>
		public static Month Parse(string s)
		{
			// int.Parse uses the current culture here, unlike the invariant parse in
			// DailySalesReportNumber.
			int value = int.Parse(s);
			return new Month(value);
		}

		public static bool TryParse(string s, out Month receiptNumber)
		{
			// Text such as "13" parses as a number but is outside the valid range, so the method
			// returns false.
			bool canParse = int.TryParse(s, out int value) && IsValid(value);
			// On failure the out value is default(Month), which holds 0, outside the valid range.
			receiptNumber = canParse ? new Month(value) : default;
			return canParse;
		}

		public static bool CanParseToValidMonth(string s)
		{
			// This never throws: "0", "13" and unparsable text all return false.
			return int.TryParse(s, out int value) && IsValid(value);
		}
	}
}
