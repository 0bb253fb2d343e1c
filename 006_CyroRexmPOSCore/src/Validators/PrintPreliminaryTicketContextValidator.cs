/*
 * Requires OrderEndpointName on the context to pass FluentValidation's NotEmpty rule, reporting
 * the shared NotEmpty message.
 */
using FluentValidation;

using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class PrintPreliminaryTicketContextValidator : BaseFluentValidator<PrintPreliminaryTicketContext>
	{
		public PrintPreliminaryTicketContextValidator()
		{
			RuleFor(m => m.OrderEndpointName)
				.NotEmpty().WithMessage(ValidationMessages.NotEmpty);
		}
	}
}
