using System;
using System.Globalization;
using App.Text;
using VatRates;

namespace WellaLio.Core.Data
{
	/// <summary>
	/// Číslo tržby nebo dokladu.
	/// </summary>
	public struct ReceiptNumber : IComparable, IComparable<ReceiptNumber>, IEquatable<ReceiptNumber>, IFormattable
	{
		/// <summary>
		/// Minimální hodnota.
		/// </summary>
		public const uint MinValue = 1;

		/// <summary>
		/// Maximální hodnota.
		/// </summary>
		public const uint MaxValue = uint.MaxValue;

		/// <summary>
		/// default(ReceiptNumber) bypasses the constructor and holds 0, the one value the
		/// constructor never accepts.
		/// </summary>
		private readonly uint _value;


		#region Constructor

		/// <summary>
		/// Výchozí konstruktor.
		/// </summary>
		/// <param name="number">Zadané číslo paragonu</param>
		/// <exception cref="ArgumentOutOfRangeException"><c>number</c> pro <c>value</c> is lower than <see cref="MinValue"/>.</exception>
		public ReceiptNumber(ReceiptNumber number)
			: this(number._value) { }

		/// <summary>
		/// Výchozí konstruktor.
		/// </summary>
		/// <param name="value">Zadané číslo paragonu</param>
		/// <exception cref="ArgumentOutOfRangeException"><c>value</c> is lower than <see cref="MinValue"/>.</exception>
		public ReceiptNumber(uint value)
		{
			ReceiptNumber.Validate(value);

			this._value = value;
		}

		#endregion


		/// <summary>
		/// Validační funkce.
		/// </summary>
		/// <param name="value">Hodnota</param>
		/// <returns><c>true</c> pokud je hodnota je platná.</returns>
		public static bool IsValid(uint value)
		{
			// For uint the upper bound always holds, so zero is the only value rejected.
			return (value >= MinValue) && (value <= MaxValue);
		}


		/// <exception cref="ArgumentOutOfRangeException"></exception>
		static void Validate(uint value)
		{
			if (!IsValid(value)) throw new ArgumentOutOfRangeException(nameof(value));
		}


		#region Casting

		public static implicit operator ReceiptNumber(uint value)
		{
			// Converting 0 throws ArgumentOutOfRangeException.
			return new ReceiptNumber(value);
		}

		public static implicit operator uint(ReceiptNumber number)
		{
			return number._value;
		}

		#endregion


		#region Equality, Comparing

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return this._value.GetHashCode();
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return (obj is ReceiptNumber) ? this.Equals((ReceiptNumber)obj) : false;
		}

		/// <inheritdoc />
		public bool Equals(ReceiptNumber other)
		{
			return ReceiptNumber.Equals(this, other);
		}

		/// <inheritdoc />
		public static bool Equals(ReceiptNumber x, ReceiptNumber y)
		{
			return x._value == y._value;
		}


		/// <inheritdoc />
		public static bool operator==(ReceiptNumber x, ReceiptNumber y)
		{
			return ReceiptNumber.Equals(x, y);
		}

		/// <inheritdoc />
		public static bool operator !=(ReceiptNumber x, ReceiptNumber y)
		{
			return !ReceiptNumber.Equals(x, y);
		}


		/// <inheritdoc />
		public int CompareTo(object obj)
		{
			if (obj is ReceiptNumber)
			{
				ReceiptNumber number = (ReceiptNumber)obj;
				return this.CompareTo(number);
			}

			// Null also throws here, because a null object is not a ReceiptNumber.
			throw new ArgumentException("Can be compared to objects with the same type.", StringTable.GetString135());
		}

		/// <inheritdoc />
		public int CompareTo(ReceiptNumber other)
		{
			// Plain unsigned order, so 2 sorts before 10.
			return this._value.CompareTo(other._value);
		}
		#endregion


		/// <summary>
		/// Převezme hodnotu na uint32.
		/// </summary>
		/// <returns></returns>
		public uint ToUInt32()
		{
			return this._value;
		}


		/// <summary>
		/// Formátuje text.
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
		public string ToString(string format)
		{
			return this._value.ToInvariantString(format);
		}


		/// <summary>
		/// Převede aktuální objekt na svůj ekvivalent řetězce pomocí zadaného formátu a informací o formátu specifických pro danou národní a jazykovou verzi.
		/// </summary>
		/// <param name="format"></param>
		/// <param name="provider"></param>
		/// <returns><c>string</c></returns>
		public string ToString(string format, IFormatProvider provider)
		{
			return this._value.ToString(format, provider);
		}


		/// <summary>
		/// Převede číslo na jeho kód řetězce, který je ekvivalentní.
		/// </summary>
		/// <returns><c>string</c></returns>
		public override string ToString()
		{
			return _value.ToInvariantString();
		}


		/// <summary>
		/// Číslo <c>1</c>.
		/// </summary>
		public static readonly ReceiptNumber One = new ReceiptNumber(1u);


		/// <inheritdoc />
		public static ReceiptNumber Parse(string s)
		{
			// Throws FormatException or OverflowException from uint.Parse, and
			// ArgumentOutOfRangeException for "0".
			uint x = uint.Parse(s, CultureInfo.InvariantCulture);
			return new ReceiptNumber(x);
		}

		/// <inheritdoc />
		public static bool TryParse(string s, out ReceiptNumber receiptNumber)
		{
			// Unlike Parse, this overload parses with the current culture. Zero, negative,
			// non-numeric or overflowing input returns false and leaves default(ReceiptNumber),
			// which holds 0.
			bool successful = uint.TryParse(s, out uint x) && ReceiptNumber.IsValid(x);
			receiptNumber = successful ? new ReceiptNumber(x) : default(ReceiptNumber);

			return successful;
		}

		internal static bool IsValidString(string test)
		{
			// Same rule as TryParse. ReferenceReceiptId relies on it, so "0" is not classified
			// there as a receipt number.
			return uint.TryParse(test, out uint x) && ReceiptNumber.IsValid(x);
		}


		#region Operators

		public static bool operator <(ReceiptNumber left, ReceiptNumber right)
		{
			return left.CompareTo(right) < 0;
		}

		public static bool operator <=(ReceiptNumber left, ReceiptNumber right)
		{
			return left.CompareTo(right) <= 0;
		}

		public static bool operator >(ReceiptNumber left, ReceiptNumber right)
		{
			return left.CompareTo(right) > 0;
		}

		public static bool operator >=(ReceiptNumber left, ReceiptNumber right)
		{
			return left.CompareTo(right) >= 0;
		}
		#endregion
	}
}
