/*
 * Base for MoneyInfo checks. A non-null value passes only when both currency labels are one to
 * three characters, the amount meets the restriction and the exchange rate is above zero. Null is
 * judged by Nullable instead. Subclasses choose the restriction and nullability through the
 * constructors, and the message is a fixed literal.
 */
using FluentValidation.Validators;

using CyroRex.Math;

namespace CyroRex.mPOS.Core.Validators
{
	public abstract class MoneyInfoPropertyValidatorBase : PropertyValidator
	{
		private readonly MoneyAmountRestriction restriction;

		/// <summary>
		/// Result returned for a null property; it stays false unless a constructor sets it.
		/// </summary>
		public bool Nullable { get; private set; }

		public MoneyInfoPropertyValidatorBase()
			: this(MoneyAmountRestriction.None)
		{
		}

		public MoneyInfoPropertyValidatorBase(bool nullable)
			: this(MoneyAmountRestriction.None, nullable)
		{
		}

		public MoneyInfoPropertyValidatorBase(MoneyAmountRestriction restriction)
			: this(restriction, false)
		{
		}

		public MoneyInfoPropertyValidatorBase(MoneyAmountRestriction restriction, bool nullable)
			: base("Invalid money")
		{
			this.restriction = restriction;
			Nullable = nullable;
		}

		private static bool IsAmountValid(decimal amount, MoneyAmountRestriction restriction)
		{
			switch (restriction)
			{
				case MoneyAmountRestriction.PositiveAmount:
					return amount >= decimal.Zero;
				case MoneyAmountRestriction.NonZeroAmount:
					return amount != decimal.Zero;
				default:
					return true;
			}
		}

		private static bool IsExchangeRateValid(decimal exchangeRate)
		{
			// Zero and negative rates fail, so a rate of 0 is rejected even when the amount and
			// labels are valid.
			return exchangeRate > decimal.Zero;
		}

		protected sealed override bool IsValid(PropertyValidatorContext context)
		{
			if (context.PropertyValue != null)
			{
				MoneyInfo money;

				switch (context.PropertyValue)
				{
					case MoneyInfo m:
						money = m;
						break;
					// A non-null value of another type fails.
					default:
						return false;
				}

				// Both labels reuse CurrencyLabelPropertyValidator's static check.
				var currencyLabelOk = CurrencyLabelPropertyValidator.IsValid(money.CurrencyLabel)
					&& CurrencyLabelPropertyValidator.IsValid(money.DomesticCurrencyLabel);

				var amountOk = IsAmountValid(money.Amount, restriction);

				var exchangeRateOk = IsExchangeRateValid(money.ExchangeRate);

				return currencyLabelOk && amountOk && exchangeRateOk;
			}
			else
			{
				return Nullable;
			}
		}
	}
}
