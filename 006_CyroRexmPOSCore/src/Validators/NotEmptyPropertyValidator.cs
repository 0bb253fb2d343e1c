using FluentValidation.Resources;
using FluentValidation.Validators;

using CyroRex.mPOS.Core.Resources;
using CyroRex.mPOS.Core.Validation;

namespace CyroRex.mPOS.Core.Validators
{
	/// <summary>
	/// This validator checks if the input is not <c>null</c>, <c>empty</c> or <c>0</c>.
	/// </summary>
	public sealed class NotEmptyPropertyValidator : NotEmptyValidator
	{
		/// <summary>
		/// The given default value is passed to the base so that it counts as empty too.
		/// </summary>
		public NotEmptyPropertyValidator(object defaultValueForType)
			: base(defaultValueForType)
		{
			// Failures carry the Required constraint as custom state, so callers can tell them
			// from other errors.
			Options.CustomStateProvider = (o) => ValidationConstraints.Required;
			Options.ErrorMessageSource = new StaticStringSource(ValidationMessages.NotEmpty);
		}
	}
}
