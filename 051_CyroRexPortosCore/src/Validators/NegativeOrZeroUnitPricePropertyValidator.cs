/*
 * Unit price validator that accepts zero and negative amounts once the base class has accepted the
 * currency label. For example, 0 passes and 0.5 fails.
 */
using System;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class NegativeOrZeroUnitPricePropertyValidator<T> : UnitPricePropertyValidatorBase<T>
	{
		protected override Boolean IsAmountValid(Decimal amount)
		{
			return amount <= 0m;
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.NegativeOrZeroNumber;
		}

		public override String Name { get; } = $"NegativeOrZeroUnitPricePropertyValidator<{typeof(T)}>";
	}
}
