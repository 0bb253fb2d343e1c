/*
 * Holds a currency as a versioned model keyed by its Label. It carries a domestic flag, a sign, a
 * description and an exchange rate. The setter rounds the rate to four places. DeepClone copies
 * the fields and carries the base version over to the copy.
 */
using CyroRex.Data;
using CyroRex.mPOS.Core.Validators;
using System.ComponentModel.DataAnnotations;

using static CyroRex.Math.Extensions.DecimalExtensions;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class Currency : VersionableModel<string>, IDeepCloneable<Currency>
	{
		#region Localized Properties // ---------------------------------------

		private static readonly CurrencyValidator validator = new CurrencyValidator();

		#endregion Localized Properties

		private bool isDomestic;
		private string label;
		private string sign;
		private decimal exchangeRate;
		private string description;

		#region Properties // --------------------------------------------------

		public bool IsDomestic
		{
			get { return this.isDomestic; }
			set { SetValue(ref isDomestic, value); }
		}

		/// <summary>
		/// The Key attribute marks Label as the identity, and GetId returns the same value.
		/// </summary>
		[Key]
		public string Label
		{
			get { return this.label; }
			set { SetValue(ref label, value); }
		}

		public string Sign
		{
			get { return this.sign; }
			set { SetValue(ref sign, value); }
		}

		public decimal ExchangeRate
		{
			get { return this.exchangeRate; }
			// Every assigned rate is passed through RoundTo(4) before storing, so the stored rate
			// keeps at most four decimal places.
			set { SetValue(ref exchangeRate, value.RoundTo(4)); }
		}

		public string Description
		{
			get { return this.description; }
			set { SetValue(ref description, value); }
		}

		#endregion Properties

		#region Constructors // ------------------------------------------------

		/// <summary>
		/// Defaults are written to the fields directly: not domestic, an empty description, and an
		/// exchange rate of one. Label and Sign stay null until set.
		/// </summary>
		public Currency() : base(validator)
		{
			this.isDomestic = false;
			this.description = string.Empty;
			this.exchangeRate = decimal.One;
		}

		#endregion Constructors

		public override string GetId() => Label;

		#region ICloneable // --------------------------------------------------

		public Currency DeepClone()
		{
			// The version is read before the copy is built and applied afterwards, because the
			// object initializer only sets this class's fields.
			var version = GetVersion();

			var ret = new Currency
			{
				isDomestic = this.isDomestic,
				label = this.label,
				sign = this.sign,
				exchangeRate = this.exchangeRate,
				description = this.description
			};

			ret.SetVersion(version);
			return ret;
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion ICloneable
	}
}
