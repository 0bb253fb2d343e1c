/*
 * Rejects a fiscal record whose Name, Type or DKP is empty, reporting each failing field with the
 * same NotEmpty message.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class FiscalValidator
		: BaseFluentValidator<Fiscal>
	{
		public FiscalValidator()
		{
			RuleFor(m => m.Name)
				.NotEmpty()
				.WithMessage(ValidationMessages.NotEmpty);

			RuleFor(m => m.Type)
				.NotEmpty()
				.WithMessage(ValidationMessages.NotEmpty);

			RuleFor(m => m.DKP)
				.NotEmpty()
				.WithMessage(ValidationMessages.NotEmpty);
		}
	}
}
