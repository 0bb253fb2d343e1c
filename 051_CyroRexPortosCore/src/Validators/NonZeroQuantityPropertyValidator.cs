/*
 * Quantity validator that rejects only a zero amount and lets negatives through, provided the base
 * class accepts the unit.
 */
using System;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class NonZeroQuantityPropertyValidator<T> : QuantityPropertyValidatorBase<T>
	{
		protected override Boolean IsAmountValid(Decimal amount)
		{
			return amount != 0m;
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.NonZeroNumber;
		}

		public override String Name { get; } = $"NonZeroQuantityPropertyValidator<{typeof(T)}>";
	}
}
