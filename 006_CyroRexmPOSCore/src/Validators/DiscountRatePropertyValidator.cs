/*
 * Accepts a decimal property from 0 to 100 inclusive, with the message built from the same public
 * bounds.
 */
using FluentValidation.Validators;

using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class DiscountRatePropertyValidator : PropertyValidator
	{
		public const decimal MinValue = decimal.Zero;

		public const decimal MaxValue = 100M;

		public DiscountRatePropertyValidator()
			: base(ValidationMessages.InclusiveRangeFormat.FormatWith(MinValue, MaxValue))
		{
		}

		protected override bool IsValid(PropertyValidatorContext context)
		{
			decimal rate;
			switch (context.PropertyValue)
			{
				case decimal decimalValue:
					rate = decimalValue;
					break;
				// Any value that is not a decimal fails, including null or an int; for example, 50
				// boxed as an int is rejected.
				default:
					return false;
			}

			return rate >= MinValue && rate <= MaxValue;
		}
	}
}
