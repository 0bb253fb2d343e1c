/*
 * Price validator that accepts zero and positive amounts once the base class has accepted the
 * currency label. For example, -0.01 fails and 0 passes.
 */
using System;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class PositiveOrZeroPricePropertyValidator<T> : PricePropertyValidatorBase<T>
	{
		protected override Boolean IsAmountValid(Decimal amount)
		{
			return amount >= 0m;
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.PositiveOrZeroNumber;
		}

		public override String Name { get; } = $"PositiveOrZeroPricePropertyValidator<{typeof(T)}>";
	}
}
