/*
 * Quantity validator that accepts only amounts strictly above zero once the base class has
 * accepted the unit. For example, 0 and -1 fail.
 */
using System;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class PositiveNonZeroQuantityPropertyValidator<T> : QuantityPropertyValidatorBase<T>
	{
		protected override Boolean IsAmountValid(Decimal amount)
		{
			return amount > 0m;
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.PositiveNonZeroNumber;
		}

		public override String Name { get; } = $"PositiveNonZeroQuantityPropertyValidator<{typeof(T)}>";
	}
}
