/*
 * Quantity check whose amount rule delegates to IsIntegralValue; the base class also requires a
 * valid unit.
 */
using CyroRex.Math.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class IntegerQuantityPropertyValidator : QuantityPropertyValidatorBase
	{
		public IntegerQuantityPropertyValidator()
			: base(ValidationMessages.IntegerQuantityRequired)
		{
		}

		protected override bool IsAmountValid(decimal amount)
		{
			return amount.IsIntegralValue();
		}
	}
}
