/*
 * Delegates the check to EnvsHelper.IsEnvironmentNameKnown; a value that is not a string is passed
 * to it as null.
 */
using FluentValidation.Validators;

using CyroRex.mPOS.Core.Helpers;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class EnvNamePropertyValidator : PropertyValidator
	{
		public EnvNamePropertyValidator()
			: base(ValidationMessages.EnvName)
		{
		}

		protected override bool IsValid(PropertyValidatorContext context)
		{
			return EnvsHelper.IsEnvironmentNameKnown(context.PropertyValue as string);
		}
	}
}
