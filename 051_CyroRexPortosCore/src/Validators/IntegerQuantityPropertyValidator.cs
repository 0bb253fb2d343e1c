/*
 * Quantity validator that accepts only amounts the IsInteger extension reports as whole numbers,
 * once the base class has checked the unit, and reports the IntegerQuantityRequired message.
 */
using CyroRex.Math;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class IntegerQuantityPropertyValidator<T> : QuantityPropertyValidatorBase<T>
	{
		protected override bool IsAmountValid(decimal amount)
		{
			return amount.IsInteger();
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.IntegerQuantityRequired;
		}

		public override string Name { get; } = $"IntegerQuantityPropertyValidator<{typeof(T)}>";
	}
}
