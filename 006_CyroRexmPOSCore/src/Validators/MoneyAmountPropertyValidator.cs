/*
 * Checks a decimal against the restriction chosen at construction, which also picks the error
 * message through GetValidationMessage.
 */
using FluentValidation.Validators;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class MoneyAmountPropertyValidator : PropertyValidator
	{
		private readonly MoneyAmountRestriction moneyAmountRestriction;

		public MoneyAmountPropertyValidator()
			: this(MoneyAmountRestriction.None)
		{
		}

		public MoneyAmountPropertyValidator(MoneyAmountRestriction moneyAmountRestriction)
			: base(moneyAmountRestriction.GetValidationMessage())
		{
			this.moneyAmountRestriction = moneyAmountRestriction;
		}

		protected override bool IsValid(PropertyValidatorContext context)
		{
			// Null and values that are not decimals fail before the restriction applies.
			if (context.PropertyValue is not decimal amount)
			{
				return false;
			}

			switch (moneyAmountRestriction)
			{
				case MoneyAmountRestriction.PositiveAmount:
					// PositiveAmount admits zero, so -0.01 fails and 0 passes.
					return amount >= decimal.Zero;
				case MoneyAmountRestriction.NonZeroAmount:
					return amount != decimal.Zero;
				// None, and any other restriction value, accepts every decimal.
				default:
					return true;
			}
		}
	}
}
