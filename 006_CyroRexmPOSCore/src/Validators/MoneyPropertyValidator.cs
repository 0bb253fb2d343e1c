/*
 * Holds a Money validator with no amount restriction that varies only in nullability, and the
 * extension that maps each MoneyAmountRestriction to its error message.
 */
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public class MoneyPropertyValidator : MoneyPropertyValidatorBase
	{
		public MoneyPropertyValidator()
			: this(false)
		{
		}

		public MoneyPropertyValidator(bool nullable)
			: base(nullable)
		{
		}
	}

	public static class MoneyAmountRestrictionExtensions
	{
		public static string GetValidationMessage(this MoneyAmountRestriction self)
		{
			switch (self)
			{
				case MoneyAmountRestriction.PositiveAmount:
					return ValidationMessages.PositiveNumber;
				case MoneyAmountRestriction.NonZeroAmount:
					return ValidationMessages.NonZeroNumber;
				case MoneyAmountRestriction.None:
				default:
					// None and unknown values give an empty message.
					return string.Empty;
			}
		}
	}
}
