/*
 * Validates a request to copy a daily sales report, which must name the report by date, by number,
 * or both.
 */
using FluentValidation;

using CyroRex.Portos.Core.Models.Primitives;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.DTOs.Validators
{
    public sealed class DailySalesReportCopyContextDtoValidator : BaseFluentValidator<DailySalesReportCopyContextDto>
    {
        public DailySalesReportCopyContextDtoValidator()
        {
            // The two NotNull rules each apply only when the other field is missing, so one field
            // is enough. If both are missing, both rules fail and the same message appears twice.
            RuleFor(m => m.DailySalesReportDate)
                .NotNull()
                .When(i => !i.DailySalesReportNumber.HasValue)
                .WithMessage(ValidationMessages.DailySalesReportNotSpecified);

            RuleFor(m => m.DailySalesReportNumber)
                .NotNull()
                .When(i => !i.DailySalesReportDate.HasValue)
                .WithMessage(ValidationMessages.DailySalesReportNotSpecified);


            // A number, when given, must pass DailySalesReportNumber.IsValid; a missing number
            // passes this rule.
            RuleFor(m => m.DailySalesReportNumber)
                .Must(m => !m.HasValue || DailySalesReportNumber.IsValid(m.Value))
                .WithMessage(ValidationMessages.PositiveNonZeroNumber);
        }

        /// <summary>
        /// Shared instance, so callers need not build the validator each time.
        /// </summary>
        public static readonly DailySalesReportCopyContextDtoValidator Instance = new();
    }
}
