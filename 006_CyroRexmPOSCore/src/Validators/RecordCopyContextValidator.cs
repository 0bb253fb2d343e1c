/*
 * Requires a positive ticket number and a daily sales report identified either by date or by
 * number, with a positive number when the report is given by number.
 */
using FluentValidation;

using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class RecordCopyContextValidator : BaseFluentValidator<RecordCopyContext>
	{
		public RecordCopyContextValidator()
		{
			RuleFor(m => m.TicketNumber).SetValidator(new NotNullPropertyValidator());

			RuleFor(m => m.TicketNumber)
				.GreaterThan(0).WithMessage(ValidationMessages.PositiveNonZeroNumber);

			// These two rules fire only when neither the date flag nor the number flag is set, and
			// each then adds its own DailySalesReportNotSpecified error.
			RuleFor(m => m.DailySalesReportDate)
				.Must((instance, prop) => instance.IsDailySalesReportSpecifiedByDate)
				.When((instance) => !instance.IsDailySalesReportSpecifiedByNumber)
				.WithMessage(ValidationMessages.DailySalesReportNotSpecified);

			RuleFor(m => m.DailySalesReportNumber)
				.Must((m, prop) => m.IsDailySalesReportSpecifiedByNumber)
				.When((m) => !m.IsDailySalesReportSpecifiedByDate)
				.WithMessage(ValidationMessages.DailySalesReportNotSpecified);

			RuleFor(m => m.DailySalesReportNumber).GreaterThan(0)
				.When((m) => m.IsDailySalesReportSpecifiedByNumber)
				.WithMessage(ValidationMessages.PositiveNonZeroNumber);
		}
	}
}
