/*
 * Checks that a unit is a string of one to three characters. QuantityPropertyValidatorBase calls
 * the static overloads for each quantity's Unit.
 */
using FluentValidation.Validators;

using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class UnitPropertyValidator : PropertyValidator
	{
		private const byte MinUnitLength = 1;

		private const byte MaxUnitLength = 3;

		public UnitPropertyValidator()
			: base(string.Format(ValidationMessages.LengthFormat, MinUnitLength, MaxUnitLength))
		{
		}

		public static bool IsValid(object value)
		{
			// Values that are not strings become null and fail.
			return IsValid(value as string);
		}

		public static bool IsValid(string value)
		{
			return value is not null && value.Length >= MinUnitLength && value.Length <= MaxUnitLength;
		}

		protected override bool IsValid(PropertyValidatorContext context)
		{
			return IsValid(context.PropertyValue);
		}
	}
}
