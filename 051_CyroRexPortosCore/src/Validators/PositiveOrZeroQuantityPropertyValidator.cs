/*
 * Quantity validator that accepts zero and positive amounts once the base class has accepted the
 * unit. For example, -1 fails while 0 and 2 pass.
 */
using System;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class PositiveOrZeroQuantityPropertyValidator<T> : QuantityPropertyValidatorBase<T>
	{
		protected override Boolean IsAmountValid(Decimal amount)
		{
			return amount >= 0m;
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.PositiveOrZeroNumber;
		}

		public override String Name { get; } = $"PositiveOrZeroQuantityPropertyValidator<{typeof(T)}>";
	}
}
