/*
 * Quantity check that rejects only a zero amount, so negatives pass; the base still requires a
 * valid unit.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class NonZeroQuantityPropertyValidator : QuantityPropertyValidatorBase
	{
		public NonZeroQuantityPropertyValidator()
			: base(ValidationMessages.NonZeroNumber)
		{
		}

		protected override bool IsAmountValid(decimal amount)
		{
			return amount != decimal.Zero;
		}
	}
}
