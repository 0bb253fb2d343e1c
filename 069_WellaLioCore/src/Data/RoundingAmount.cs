using System;
using System.Globalization;
using Adapters;

namespace WellaLio.Core.Data
{
	/// <summary>
	/// Částka v kladná nebo záporná nebo <c>0</c>.
	/// </summary>
	public struct RoundingAmount : IEquatable<RoundingAmount>, IComparable<RoundingAmount>, IFormattable
	{
		/// <summary>
		/// Inclusive bounds with Scale 2 leave nine values: -0.04, -0.03, …, 0.03, 0.04.
		/// </summary>
		public const decimal MinValue = -0.04M;
		public const decimal MaxValue = +0.04M;
		public const int Scale = 2;

		/// <summary>
		/// default(RoundingAmount) holds 0, which is a valid value.
		/// </summary>
		private readonly decimal _value;


		#region Constructor
		/// <summary>
		/// Výchozí konstruktor.
		/// </summary>
		/// <param name="amount">Inicializovat z předhozí struktury</param>
		/// <exception cref="ArgumentOutOfRangeException"><c>amount</c> má za vstupní hodnotu <c>null</c> nebo hodnotu mimo rozmezí.</exception>
		public RoundingAmount(RoundingAmount amount)
			: this(amount._value) { }

		/// <summary>
		/// Výchozí konstruktor.
		/// </summary>
		/// <param name="value">Hodnota.</param>
		/// <exception cref="ArgumentOutOfRangeException"><c>value</c> má za vstupní hodnotu <c>null</c> nebo hodnotu mimo rozmezí.</exception>
		public RoundingAmount(decimal value)
		{
			// Nothing is rounded. 0.05 fails the range and 0.035 fails the scale, and both throw.
			if (!IsValid(value)) throw new ArgumentOutOfRangeException(nameof(value));

			this._value = DecimalDigits.WithScale(value, Scale);
		}
		#endregion


		/// <summary>
		/// Určuje, zda je hodnota kladná.
		/// </summary>
		public bool IsPositive
		{
			get
			{
				return Math.Sign(this._value) == 1;
			}
		}

		/// <summary>
		/// Určuje, zda je hodnota záporná.
		/// </summary>
		public bool IsNegative
		{
			get { return Math.Sign(this._value) == -1; }
		}

		/// <summary>
		/// Určuje, zda je hodnota <c>0</c>.
		/// </summary>
		public bool IsZero
		{
			get { return Math.Sign(this._value) == 0; }
		}


		/// <summary>
		/// Určuje, zda je hodnota v platném formátu.
		/// </summary>
		public static bool IsValid(decimal value)
		{
			// Both the bounds and the two-decimal scale must hold.
			return (value >= MinValue) && (value <= MaxValue) && // je v mezích
					(DecimalDigits.GetScale(value) <= Scale);
		}


		/// <summary>
		/// Převadí z decimal na <see cref="RoundingAmount"/>.
		/// </summary>
		public static implicit operator RoundingAmount(decimal value)
		{
			// Throws for any decimal outside the nine allowed values.
			return new RoundingAmount(value);
		}


		#region Operators
		/// <inheritdoc />
		public static bool operator >(RoundingAmount x, RoundingAmount y)
		{
			return x._value > y._value;
		}

		/// <inheritdoc />
		public static bool operator <(RoundingAmount x, RoundingAmount y)
		{
			return x._value < y._value;
		}

		/// <inheritdoc />
		public static bool operator >=(RoundingAmount x, RoundingAmount y)
		{
			return x._value >= y._value;
		}

		/// <inheritdoc />
		public static bool operator <=(RoundingAmount x, RoundingAmount y)
		{
			return x._value <= y._value;
		}


		public static implicit operator decimal(RoundingAmount amount)
		{
			return amount._value;
		}
		#endregion


		#region Equality
		/// <inheritdoc />
		public override int GetHashCode()
		{
			return this._value.GetHashCode();
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return (obj is RoundingAmount)? this.Equals((RoundingAmount)obj) : false;
		}

		/// <inheritdoc />
		public bool Equals(RoundingAmount other)
		{
			return RoundingAmount.Equals(this, other);
		}

		/// <inheritdoc />
		public static bool Equals(RoundingAmount x, RoundingAmount y)
		{
			// Decimal == compares values, not scale, and equal values give equal hash codes.
			return x._value == y._value;
		}

		/// <inheritdoc />
		public static bool operator ==(RoundingAmount x, RoundingAmount y)
		{
			return RoundingAmount.Equals(x, y);
		}

		/// <inheritdoc />
		public static bool operator !=(RoundingAmount x, RoundingAmount y)
		{
			return !RoundingAmount.Equals(x, y);
		}
		#endregion


		/// <inheritdoc />
		public int CompareTo(RoundingAmount other)
		{
			return this._value.CompareTo(other._value);
		}


		/// <inheritdoc />
		public string ToString(string format, IFormatProvider formatProvider)
		{
			return _value.ToString(format, formatProvider);
		}

		/// <inheritdoc />
		public string ToString(IFormatProvider formatProvider)
		{
			// N2 always shows two decimals: under invariant culture -0.04 becomes "-0.04" and zero
			// becomes "0.00".
			return ToString("N2", formatProvider);
		}

		/// <inheritdoc />
		public override string ToString()
		{
			return ToString(CultureInfo.InvariantCulture);
		}
	}
}
