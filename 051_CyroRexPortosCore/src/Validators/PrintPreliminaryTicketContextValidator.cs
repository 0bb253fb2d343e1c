/*
 * Validates a PrintPreliminaryTicketContext by requiring a non-empty OrderEndpointName. The static
 * Instance gives callers one shared validator rather than a new one each time.
 */
using FluentValidation;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class PrintPreliminaryTicketContextValidator : BaseFluentValidator<PrintPreliminaryTicketContext>
	{
		public static readonly PrintPreliminaryTicketContextValidator Instance = new PrintPreliminaryTicketContextValidator();

		public PrintPreliminaryTicketContextValidator()
		{
			RuleFor(m => m.OrderEndpointName)
				.NotEmpty()
				.WithMessage(Resources.ValidationMessages.NotEmpty);
		}
	}
}
