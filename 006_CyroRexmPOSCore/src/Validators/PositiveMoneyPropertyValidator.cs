/*
 * Money check with the same rule as PositiveAmountMoneyPropertyValidator: the amount must be at
 * least zero, and null is allowed through canBeNull.
 */
namespace CyroRex.mPOS.Core.Validators
{
	public sealed class PositiveMoneyPropertyValidator : MoneyPropertyValidatorBase
	{
		public PositiveMoneyPropertyValidator()
			: this(false)
		{
		}

		public PositiveMoneyPropertyValidator(bool canBeNull)
			: base(MoneyAmountRestriction.PositiveAmount, canBeNull)
		{
		}
	}
}
