/*
 * Passes a property when IsNotNullNorEmpty accepts it as a string; a value that is not a string
 * reaches that check as null.
 */
using FluentValidation.Validators;

using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class CustomerCardIdPropertyValidator : PropertyValidator
	{
		public CustomerCardIdPropertyValidator()
			: base(ValidationMessages.CustomerCardId)
		{
		}

		protected override bool IsValid(PropertyValidatorContext context)
		{
			var text = context.PropertyValue as string;

			return text.IsNotNullNorEmpty();
		}
	}
}
