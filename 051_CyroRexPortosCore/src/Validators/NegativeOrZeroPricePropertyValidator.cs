/*
 * Price validator that accepts zero and negative amounts once the base class has accepted the
 * currency label. For example, -3 and 0 pass and 0.01 fails.
 */
using System;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class NegativeOrZeroPricePropertyValidator<T> : PricePropertyValidatorBase<T>
	{
		protected override Boolean IsAmountValid(Decimal amount)
		{
			return amount <= 0m;
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.NegativeOrZeroNumber;
		}

		public override String Name { get; } = $"NegativeOrZeroPricePropertyValidator<{typeof(T)}>";
	}
}
