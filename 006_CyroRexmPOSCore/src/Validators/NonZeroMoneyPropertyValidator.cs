/*
 * Money check that rejects zero amounts; null fails unless nullable is passed as true.
 */
namespace CyroRex.mPOS.Core.Validators
{
	public sealed class NonZeroMoneyPropertyValidator : MoneyPropertyValidatorBase
	{
		public NonZeroMoneyPropertyValidator()
			: this(false)
		{
		}

		public NonZeroMoneyPropertyValidator(bool nullable)
			: base(MoneyAmountRestriction.NonZeroAmount, nullable)
		{
		}
	}
}
