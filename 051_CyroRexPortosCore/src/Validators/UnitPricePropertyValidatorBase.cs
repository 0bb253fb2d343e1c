/*
 * Base for UnitPrice validators: the currency label must be one to three characters and the
 * subclass must accept the amount, with the label checked first. IsValid is not sealed here.
 */
using System;

using FluentValidation;
using FluentValidation.Validators;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
	public abstract class UnitPricePropertyValidatorBase<T> : PropertyValidator<T, UnitPrice>
	{
		protected abstract Boolean IsAmountValid(Decimal amount);

		public override Boolean IsValid(ValidationContext<T> context, UnitPrice price)
		{
			return CurrencyLabelPropertyValidator<UnitPrice>.IsValid(price.CurrencyLabel) && IsAmountValid(price.Amount);
		}
	}
}
