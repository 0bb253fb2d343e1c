/*
 * Checks that a value is a string of one to three characters. The static IsValid overloads let
 * other validators reuse this rule without going through FluentValidation.
 */
using FluentValidation.Validators;

using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class CurrencyLabelPropertyValidator : PropertyValidator
	{
		public const int MinLabelLength = 1;

		public const int MaxLabelLength = 3;

		public CurrencyLabelPropertyValidator()
			: base(ValidationMessages.LengthFormat.FormatWith(MinLabelLength, MaxLabelLength))
		{
		}

		public static bool IsValid(object value)
		{
			// A value that is not a string becomes null through the cast and so fails.
			return IsValid(value as string);
		}

		public static bool IsValid(string value)
		{
			return value is not null && value.Length >= MinLabelLength && value.Length <= MaxLabelLength;
		}

		protected override bool IsValid(PropertyValidatorContext context)
		{
			return IsValid(context.PropertyValue);
		}
	}
}
