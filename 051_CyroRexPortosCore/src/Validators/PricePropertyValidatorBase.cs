/*
 * Base for Price validators: a value passes only when its currency label is one to three
 * characters and the subclass accepts the amount. A label failure skips the amount check.
 */
using System;

using FluentValidation;
using FluentValidation.Validators;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
	public abstract class PricePropertyValidatorBase<T> : PropertyValidator<T, Price>
	{
		protected abstract Boolean IsAmountValid(Decimal amount);

		public sealed override Boolean IsValid(ValidationContext<T> context, Price value)
		{
			return CurrencyLabelPropertyValidator<Price>.IsValid(value.CurrencyLabel) && IsAmountValid(value.Amount);
		}
	}
}
