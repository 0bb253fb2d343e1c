/*
 * MoneyInfo check that rejects a zero amount. Null is refused by default and allowed when nullable
 * is true.
 */
namespace CyroRex.mPOS.Core.Validators
{
    public sealed class NonZeroMoneyInfoPropertyValidator : MoneyInfoPropertyValidatorBase
    {
        public NonZeroMoneyInfoPropertyValidator()
                : this(false)
        {
        }

        public NonZeroMoneyInfoPropertyValidator(bool nullable)
            : base(MoneyAmountRestriction.NonZeroAmount, nullable)
        {
        }
    }
}
