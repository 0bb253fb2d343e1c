/*
 * Base for ForeignPrice validators. A value passes only if both its currency label and its
 * domestic currency label are one to three characters, the subclass accepts the amount, and the
 * exchange rate is above zero.
 */
using System;

using FluentValidation;
using FluentValidation.Validators;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
	public abstract class ForeignPricePropertyValidatorBase<T> : PropertyValidator<T, ForeignPrice>
	{
		protected abstract Boolean IsAmountValid(Decimal amount);

		private static Boolean IsExchangeRateValid(Decimal exchangeRate)
		{
			return exchangeRate > 0m;
		}

		public override Boolean IsValid(ValidationContext<T> context, ForeignPrice value)
		{
			// The checks run left to right and stop at the first one that fails.
			return CurrencyLabelPropertyValidator<ForeignPrice>.IsValid(value.CurrencyLabel) &&
				CurrencyLabelPropertyValidator<ForeignPrice>.IsValid(value.DomesticCurrencyLabel) &&
				IsAmountValid(value.Amount) &&
				IsExchangeRateValid(value.ExchangeRate);
		}
	}
}
