using System;
using System.Globalization;
using CyroRex.Portos.Core.Extensions;

namespace CyroRex.Portos.Core.Models.Primitives
{
	/// <summary>
	/// Represents daily sales report number.
	/// Uses <see cref="uint"/> as the underlying type.
	/// </summary>
	public struct DailySalesReportNumber : IComparable, IComparable<DailySalesReportNumber>, IEquatable<DailySalesReportNumber>, IFormattable
	{
		/// <summary>
		/// Minimal numeric value of this type.
		/// </summary>
		public const uint MinValue = 1;

		/// <summary>
		/// Maximal numeric value of this type.
		/// </summary>
		public const uint MaxValue = 4294967295;

		/// <summary>
		/// Every constructor validates, but default(DailySalesReportNumber) still holds 0, which
		/// IsValid rejects.
		/// </summary>
		private readonly uint value;

		/// <summary>
		/// Creates a new instance of <see cref="DailySalesReportNumber"/> type from the specified
		/// <paramref name="number"/>.
		/// </summary>
		/// <param name="number">The value to copy to the newly created <see cref="DailySalesReportNumber"/> instance.</param>
		public DailySalesReportNumber(DailySalesReportNumber number) : this(number.value)
		{
		}

		/// <summary>
		/// Creates a new instance of <see cref="DailySalesReportNumber"/> type from the specified
		/// <paramref name="value"/>.
		/// </summary>
		/// <param name="value">The value to wrap with <see cref="DailySalesReportNumber"/> instance.</param>
		public DailySalesReportNumber(uint value)
		{
			Validate(value);
			this.value = value;
		}

		/// <summary>
		/// Checks if the <paramref name="value"/> can be represented by the current type.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool IsValid(uint value) => value >= MinValue && value <= MaxValue;

		/// <exception cref="ArgumentOutOfRangeException"></exception>
		private static void Validate(uint value)
		{
			// MaxValue equals uint.MaxValue, so 0 is the only value rejected here.
			if (!IsValid(value))
			{
				throw new ArgumentOutOfRangeException(nameof(value));
			}
		}

		/// <exception cref="ArgumentOutOfRangeException"></exception>
		public static implicit operator DailySalesReportNumber(uint value) => new DailySalesReportNumber(value);

		public static implicit operator uint(DailySalesReportNumber number) => number.value;

		public override int GetHashCode() => value.GetHashCode();

		public override bool Equals(object obj) => obj is DailySalesReportNumber number && Equals(number);

		public bool Equals(DailySalesReportNumber other) => Equals(this, other);

		public static bool Equals(DailySalesReportNumber x, DailySalesReportNumber y) => x.value == y.value;


		public static bool operator ==(DailySalesReportNumber x, DailySalesReportNumber y) => Equals(x, y);
		public static bool operator !=(DailySalesReportNumber x, DailySalesReportNumber y) => !Equals(x, y);

		public int CompareTo(object obj)
		{
			// A null argument does not match the pattern, so it throws ArgumentException like any
			// other type.
			if (obj is DailySalesReportNumber number)
			{
				return CompareTo(number);
			}
			throw new ArgumentException($"Object is not {nameof(DailySalesReportNumber)}.", nameof(obj));
		}

		public int CompareTo(DailySalesReportNumber other) => value.CompareTo(other.value);

		public uint ToUInt32() => value;

		/// <summary>
		/// The invariant form ignores the current culture. The overload below uses the caller's
		/// provider.
		/// </summary>
		public string ToString(string format) => value.ToInvariantString(format);
		public string ToString(string format, IFormatProvider provider) => value.ToString(format, provider);

		public override string ToString() => value.ToInvariantString();

		/// <exception cref="ArgumentNullException"></exception>
		/// <exception cref="FormatException"></exception>
		/// <exception cref="OverflowException"></exception>
		/// <exception cref="ArgumentOutOfRangeException"></exception>
		public static DailySalesReportNumber Parse(string s)
		{
			uint value = uint.Parse(s, CultureInfo.InvariantCulture);
			return new DailySalesReportNumber(value);
		}

		public static bool TryParse(string s, out DailySalesReportNumber dailySalesReportNumber)
		{
			// A parsed 0 passes uint.TryParse but is not a valid number, so this method
			// returns false for it.
			bool canParse = uint.TryParse(s, out uint value) && IsValid(value);
			dailySalesReportNumber = canParse ? new DailySalesReportNumber(value) : default;
			return canParse;
		}

		/// <summary>
		/// Like TryParse this never throws: "0" returns false, and so does text that does not
		/// parse.
		/// </summary>
		internal static bool CanParseToValidDailySalesReportNumber(string s)
		{
			return uint.TryParse(s, out uint value) && IsValid(value);
		}

		public static bool operator <(DailySalesReportNumber left, DailySalesReportNumber right)
		{
			return left.CompareTo(right) < 0;
		}

		public static bool operator <=(DailySalesReportNumber left, DailySalesReportNumber right)
		{
			return left.CompareTo(right) <= 0;
		}

		public static bool operator >(DailySalesReportNumber left, DailySalesReportNumber right)
		{
			return left.CompareTo(right) > 0;
		}

		public static bool operator >=(DailySalesReportNumber left, DailySalesReportNumber right)
		{
			return left.CompareTo(right) >= 0;
		}

		public static readonly DailySalesReportNumber One = new DailySalesReportNumber(1u);
	}
}
