/*
 * Requires a report copy request to identify its report by date or by number, and a number, when
 * used, must be above zero.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class DailySalesReportCopyContextValidator
		: BaseFluentValidator<DailySalesReportCopyContext>
	{
		public DailySalesReportCopyContextValidator()
		{
			// The Must reads only the flag, not the date; with neither flag set, this rule and the
			// next both fail, giving one message on two properties.
			RuleFor(m => m.DailySalesReportDate)
				.Must((instance, prop) => instance.IsDailySalesReportSpecifiedByDate)
				.When(instance => !instance.IsDailySalesReportSpecifiedByNumber)
				.WithMessage(ValidationMessages.DailySalesReportNotSpecified);

			RuleFor(m => m.DailySalesReportNumber)
				.Must((m, prop) => m.IsDailySalesReportSpecifiedByNumber)
				.When(m => !m.IsDailySalesReportSpecifiedByDate)
				.WithMessage(ValidationMessages.DailySalesReportNotSpecified);

			RuleFor(m => m.DailySalesReportNumber)
				.GreaterThan(0)
				.WithMessage(ValidationMessages.PositiveNonZeroNumber)
				.When(m => m.IsDailySalesReportSpecifiedByNumber);
		}
	}
}
