using System;
using System.Collections.Generic;
using System.Globalization;
using Adapters;
using App.Text;

namespace WellaLio.Core.Data
{
	/// <summary>
	/// Popisuje množství zboží/služby v Příjmovém/Paragonovém dokladu.
	/// </summary>
	public struct Quantity : IEquatable<Quantity>, IComparable<Quantity>, IFormattable
	{
		/// <summary>
		/// Minimální délka <see cref="Unit"/>.
		/// </summary>
		public const byte MinUnitLength = 1;

		/// <summary>
		/// Maximální délka <see cref="Unit"/>.
		/// </summary>
		public const byte MaxUnitLength = 3;

		/// <summary>
		/// Výchozí hodnota <see cref="Unit"/>.
		/// </summary>
		public const string DefaultUnit = "x";

		/// <summary>
		/// Výchozí formát pro výpis Množství s <see cref="ToString()"/>.
		/// </summary>
		public const string DefaultFormat = "{0:0.####}{1}";

		/// <summary>
		/// Minimální hodnota <see cref="Amount"/>.
		/// </summary>
		public const int MinAmount = 0;

		/// <summary>
		/// Maximální hodnota <see cref="Amount"/>.
		/// </summary>
		public const int MaxAmount = 10_000_000;

		/// <summary>
		/// Povolený počet desetinných míst v <see cref="Amount"/>.
		/// </summary>
		public const int AmountScale = 4;

		/// <summary>
		/// default(Quantity) bypasses the constructor and holds amount 0 with a null unit.
		/// </summary>
		private readonly decimal _amount;
		private readonly string _unit;


		#region Constructor
		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="quantity">Inicializovat Množství ze zadané struktury.</param>
		public Quantity(Quantity quantity)
			: this(quantity.Amount, quantity.Unit) { }

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="amount">Hodnota inicializace <see cref="Amount"/>.</param>
		public Quantity(decimal amount)
			: this(amount, null) { }

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="amount">Hodnota inicializace <see cref="Amount"/>.</param>
		/// <param name="unit">Hodnota inicializace <see cref="Unit"/>.</param>
		/// <exception cref="ArgumentOutOfRangeException"><c>amount</c> musí být v rozmezí <see cref="MinAmount"/> a <see cref="MaxAmount"/>.</exception>
		/// <exception cref="ArgumentException"><c>unit</c> musí být neprázdný string dlouhý do <see cref="MaxUnitLength"/>.</exception>
		public Quantity(decimal amount, string unit)
		{
			// A null unit becomes "x" before validation, so only an empty unit or one longer than
			// 3 characters is rejected.
			unit = unit ?? DefaultUnit;

			if (!IsAmountValid(amount))
				throw new ArgumentOutOfRangeException(nameof(amount));

			if (!IsUnitValid(unit))
				throw new ArgumentException(StringTable.GetString138(), nameof(unit));

			this._amount = DecimalDigits.WithScale(amount, AmountScale);
			this._unit = unit;
		}
		#endregion


		/// <summary>
		/// Množství v rozmezí <see cref="MinAmount"/> a <see cref="MaxAmount"/>.
		/// Maximálně <see cref="AmountScale"/> desetinných míst.
		/// </summary>
		public decimal Amount
		{
			get { return this._amount; }
		}
	
		/// <summary>
		/// Jednotka (kus, kg, litr, atd.)
		/// Maximáně <see cref="MaxUnitLength"/> znaků.
		/// </summary>
		public string Unit
		{
			get { return this._unit; }
		}
		

		/// <summary>
		/// Určuje, zda je hodnota <see cref="Amount"/> v platném formátu.
		/// </summary>
		public static bool IsAmountValid(decimal amount)
		{
			// Inclusive range 0 to 10,000,000 with at most 4 decimal places. Zero is accepted, and
			// 1.23456 is rejected rather than rounded.
			return (amount >= 0M) && (amount <= MaxAmount) && (DecimalDigits.GetScale(amount) <= AmountScale);
		}

		/// <summary>
		/// Určuje, zda je hodnota <see cref="Unit"/> v platném formátu.
		/// </summary>
		public static bool IsUnitValid(string unit)
		{
			return unit != null && (unit.Length >= MinUnitLength) && (unit.Length <= MaxUnitLength);
		}


		/// <summary>
		/// Převede <see cref="decimal"/> na <see cref="Quantity"/> s výchozí jednotkou.
		/// </summary>
		public static implicit operator Quantity(decimal amount)
		{
			// Throws ArgumentOutOfRangeException for a negative amount, an amount above
			// 10,000,000, or one with more than 4 decimals.
			return new Quantity(amount);
		}

		/// <summary>
		/// Převede hodnotu <see cref="Quantity.Amount"/> stuktůry <see cref="Quantity"/> na <see cref="decimal"/>.
		/// </summary>
		public static implicit operator decimal(Quantity quantity)
		{
			return quantity.Amount;
		}


		#region Equality, Comparing
		/// <summary>
		/// Vrací HASH kod struktury.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				// FNV-style seed and multiplier; the seed exceeds int.MaxValue and wraps under
				// unchecked. The hash is nullable: a null Unit, possible only in
				// default(Quantity), turns the whole result null, and GetValueOrDefault maps that
				// to 0.
				int? hash = (int)2166136261;

				hash = hash * 16777619 ^ this.Amount.GetHashCode();
				// Uppercasing matches the case-insensitive unit comparison in Equals, so "KG" and
				// "kg" hash alike.
				hash = hash * 16777619 ^ Unit?.ToUpperInvariant().GetHashCode();

				return hash.GetValueOrDefault();
			}
		}

		/// <summary>
		/// Určuje, zda je pole roven se zadaným objektem.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			return (obj is Quantity) ? this.Equals((Quantity)obj) : false;
		}

		/// <summary>
		/// Určuje, zda je množství je roven se zadaným.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(Quantity other)
		{
			return Quantity.Equals(this, other);
		}

		/// <summary>
		/// Určuje, zda se obě instance <see cref="Quantity"/> rovnají.
		/// V porovnání ignoruje case <see cref="Unit"/>.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static bool Equals(Quantity x, Quantity y)
		{
			// Decimal equality ignores trailing zeros, so 1.5 and 1.50 are equal.
			return x.Amount == y.Amount &&
					String.Equals(x.Unit, y.Unit, StringComparison.OrdinalIgnoreCase);
		}


		/// <inheritdoc />
		public static bool operator ==(Quantity x, Quantity y)
		{
			return Quantity.Equals(x, y);
		}

		/// <inheritdoc />
		public static bool operator !=(Quantity x, Quantity y)
		{
			return !Quantity.Equals(x, y);
		}


		/// <inheritdoc />
		public int CompareTo(Quantity other)
		{
			// Orders by Amount only, so 1 kg and 1 x compare as 0 even though Equals returns false
			// for them.
			return this.Amount.CompareTo(other.Amount);
		}
		#endregion


		/// <inheritdoc />
		public string ToString(string format, IFormatProvider provider)
		{
			if (String.IsNullOrEmpty(format))
				return this.ToString(provider);

			if (format.IndexOf('{') < 0)
				return this.Amount.ToString(format, provider) + this.Unit;

			return String.Format(provider, format, this.Amount, this.Unit);
		}

		/// <inheritdoc />
		public string ToString(IFormatProvider provider)
		{
			// With DefaultFormat, 2.5 with unit "kg" prints "2.5kg", and 3 with the default unit
			// prints "3x".
			return String.Format(provider, DefaultFormat, this.Amount, this.Unit);
		}

		/// <inheritdoc />
		public override string ToString()
		{
			// Invariant culture keeps '.' as the decimal separator whatever the machine settings
			// are.
			return this.ToString(CultureInfo.InvariantCulture);
		}
	}
}
