/*
 * MeasureQuantity validator that accepts only amounts strictly above zero, once the base class has
 * rejected null. For example, 0 fails and 0.001 passes.
 */
using System;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class PositiveNonZeroMeasureQuantityPropertyValidator<T> : MeasureQuantityPropertyValidatorBase<T>
	{
		protected override Boolean IsAmountValid(Decimal amount)
		{
			return amount > 0m;
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.PositiveNonZeroNumber;
		}

		public override String Name { get; } = $"PositiveNonZeroMeasureQuantityPropertyValidator<{typeof(T)}>";
	}
}
