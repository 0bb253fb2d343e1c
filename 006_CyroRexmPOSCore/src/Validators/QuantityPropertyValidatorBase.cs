/*
 * Base for Math.Quantity checks. The unit must pass UnitPropertyValidator's one-to-three-character
 * rule, and the amount must pass the subclass's IsAmountValid.
 */
using FluentValidation.Validators;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Validators
{
	public abstract class QuantityPropertyValidatorBase : PropertyValidator
	{
		protected abstract bool IsAmountValid(decimal amount);

		protected QuantityPropertyValidatorBase(string errorMessage)
			: base(errorMessage)
		{
		}

		protected sealed override bool IsValid(PropertyValidatorContext context)
		{
			// The direct cast throws for other types instead of failing.
			var quantity = (Math.Quantity)context.PropertyValue;

			var unitValid = UnitPropertyValidator.IsValid(quantity.Unit);
			var amountValid = IsAmountValid(quantity.Amount);
			return unitValid && amountValid;
		}
	}
}
