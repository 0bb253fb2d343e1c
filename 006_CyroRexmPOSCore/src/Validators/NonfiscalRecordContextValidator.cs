using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	/// <summary>
	/// Validator for <see cref="NonfiscalRecordContext"/>.
	/// </summary>
	public sealed class NonfiscalRecordContextValidator : BaseFluentValidator<NonfiscalRecordContext>
	{
		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="NonfiscalRecordContextValidator"/> class.
		/// </summary>
		public NonfiscalRecordContextValidator() : base()
		{
			// NotEmpty rejects null, an empty string and, for strings, whitespace-only text, so a
			// body of spaces fails.
			RuleFor(m => m.RecordBody)
				.NotEmpty()
					.WithMessage(ValidationMessages.NotEmpty);
		}

		#endregion
	}
}
