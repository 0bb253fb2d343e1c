/*
 * Base for Quantity validators: a value passes only when UnitPropertyValidator accepts its unit,
 * which needs one to three characters, and the subclass accepts the amount.
 */
using System;

using FluentValidation;
using FluentValidation.Validators;

using CyroRex.Math;

namespace CyroRex.Portos.Core.Validators
{
	public abstract class QuantityPropertyValidatorBase<T> : PropertyValidator<T, Quantity>
	{
		protected abstract Boolean IsAmountValid(Decimal amount);

		public sealed override Boolean IsValid(ValidationContext<T> context, Quantity value)
		{
			return UnitPropertyValidator<Quantity>.IsValid(value.Unit) && IsAmountValid(value.Amount);
		}
	}
}
