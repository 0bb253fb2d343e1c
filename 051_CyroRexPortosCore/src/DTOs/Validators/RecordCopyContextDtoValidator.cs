/*
 * Validates a request to copy a record: the ticket number must pass TicketNumber.IsValid, and the
 * daily sales report must be identified by a date, a number, or both.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models.Primitives;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.DTOs.Validators
{
    public sealed class RecordCopyContextDtoValidator : BaseFluentValidator<RecordCopyContextDto>
    {
        public static readonly RecordCopyContextDtoValidator Instance =
            new RecordCopyContextDtoValidator();

        public RecordCopyContextDtoValidator()
        {
            RuleFor(m => m.TicketNumber)
                .Must(m => TicketNumber.IsValid(m))
                    .WithMessage(ValidationMessages.PositiveNonZeroNumber);

            // These two mirrored NotNull rules together require at least one identifier; when both
            // are null, each property reports DailySalesReportNotSpecified.
            RuleFor(m => m.DailySalesReportDate)
                .NotNull()
                .When(i => i.DailySalesReportNumber is null)
                    .WithMessage(ValidationMessages.DailySalesReportNotSpecified);

            RuleFor(m => m.DailySalesReportNumber)
                .NotNull()
                .When(i => i.DailySalesReportDate is null)
                    .WithMessage(ValidationMessages.DailySalesReportNotSpecified);

            // A null number passes here and its absence is left to the rule above; a number that
            // is present must satisfy DailySalesReportNumber.IsValid.
            RuleFor(m => m.DailySalesReportNumber)
                .Must(m => m is null || DailySalesReportNumber.IsValid(m.Value))
                    .WithMessage(ValidationMessages.PositiveNonZeroNumber);
        }
    }
}
