using FluentValidation.Resources;
using FluentValidation.Validators;

using CyroRex.mPOS.Core.Resources;
using CyroRex.mPOS.Core.Validation;

namespace CyroRex.mPOS.Core.Validators
{
	/// <summary>
	/// This validator checks if the input is not <c>null</c>
	/// </summary>
	public sealed class NotNullPropertyValidator : NotNullValidator
	{
		public NotNullPropertyValidator()
		{
			// Failures carry the Required constraint as custom state, as in the not-empty
			// validator.
			Options.CustomStateProvider = (o) => ValidationConstraints.Required;
			Options.ErrorMessageSource = new StaticStringSource(ValidationMessages.NotNull);
		}
	}
}
