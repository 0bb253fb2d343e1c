/*
 * Base for MeasureQuantity checks that hands the Amount to the subclass's IsAmountValid.
 */
using FluentValidation.Validators;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Validators
{
	public abstract class MeasureQuantityPropertyValidatorBase : PropertyValidator
	{
		protected abstract bool IsAmountValid(decimal amount);

		protected MeasureQuantityPropertyValidatorBase(string errorMessage)
			: base(errorMessage)
		{
		}

		protected sealed override bool IsValid(PropertyValidatorContext context)
		{
			// Other types and null throw instead of failing.
			var quantity = (MeasureQuantity)context.PropertyValue;

			return IsAmountValid(quantity.Amount);
		}
	}
}
