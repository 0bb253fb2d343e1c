/*
 * Quantity check that needs a valid unit and an amount strictly greater than zero, so 0 is
 * rejected.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class PositiveNonZeroQuantityPropertyValidator : QuantityPropertyValidatorBase
	{
		public PositiveNonZeroQuantityPropertyValidator()
			: base(ValidationMessages.PositiveNonZeroNumber)
		{
		}

		protected override bool IsAmountValid(decimal amount)
		{
			return amount > decimal.Zero;
		}
	}
}
