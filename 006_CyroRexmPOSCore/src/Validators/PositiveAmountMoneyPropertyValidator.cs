/*
 * Money check that accepts zero and positive amounts; null fails unless nullable is true.
 */
namespace CyroRex.mPOS.Core.Validators
{
	public sealed class PositiveAmountMoneyPropertyValidator : MoneyPropertyValidatorBase
	{
		public PositiveAmountMoneyPropertyValidator()
			: this(false)
		{
		}

		public PositiveAmountMoneyPropertyValidator(bool nullable)
			: base(MoneyAmountRestriction.PositiveAmount, nullable)
		{
		}
	}
}
