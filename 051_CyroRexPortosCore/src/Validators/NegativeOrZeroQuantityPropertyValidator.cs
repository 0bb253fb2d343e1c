/*
 * Quantity validator that accepts zero and negative amounts once the base class has accepted the
 * unit. For example, -2 and 0 pass and 1 fails.
 */
using System;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class NegativeOrZeroQuantityPropertyValidator<T> : QuantityPropertyValidatorBase<T>
	{
		protected override Boolean IsAmountValid(Decimal amount)
		{
			return amount <= 0m;
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.NegativeOrZeroNumber;
		}

		public override String Name { get; } = $"NegativeOrZeroQuantityPropertyValidator<{typeof(T)}>";
	}
}
