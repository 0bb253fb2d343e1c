/*
 * Quantity check that needs a valid unit and an amount of zero or more; only negatives fail.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class PositiveQuantityPropertyValidator : QuantityPropertyValidatorBase
	{
		public PositiveQuantityPropertyValidator()
			: base(ValidationMessages.PositiveNumber)
		{
		}

		protected override bool IsAmountValid(decimal amount)
		{
			return amount >= decimal.Zero;
		}
	}
}
