/*
 * Base for MeasureQuantity validators: null fails, and otherwise the subclass decides on the
 * amount. IsValid is sealed, so a subclass can change only the amount rule.
 */
using System;

using FluentValidation;
using FluentValidation.Validators;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
	public abstract class MeasureQuantityPropertyValidatorBase<T> : PropertyValidator<T, MeasureQuantity>
	{
		protected abstract Boolean IsAmountValid(Decimal amount);

		public sealed override Boolean IsValid(ValidationContext<T> context, MeasureQuantity value)
		{
			return !(value is null) && IsAmountValid(value.Amount);
		}
	}
}
