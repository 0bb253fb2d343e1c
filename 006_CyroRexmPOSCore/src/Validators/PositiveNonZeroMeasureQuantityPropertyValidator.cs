/*
 * MeasureQuantity check that needs an amount strictly above zero, so 0 fails and 0.001 passes. No
 * unit is checked here.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class PositiveNonZeroMeasureQuantityPropertyValidator : MeasureQuantityPropertyValidatorBase
	{
		public PositiveNonZeroMeasureQuantityPropertyValidator()
			: base(ValidationMessages.PositiveNonZeroNumber)
		{
		}

		protected override bool IsAmountValid(decimal amount)
		{
			return amount > decimal.Zero;
		}
	}
}
