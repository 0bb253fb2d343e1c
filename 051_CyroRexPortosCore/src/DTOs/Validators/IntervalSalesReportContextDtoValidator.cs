/*
 * Validates an interval sales report request, which picks daily sales reports either by a date
 * range or by a number range. Each of the four bound properties first gets a rule that fails
 * unless one of the two mode flags is set, so a request with neither gives four identical errors.
 * Later rules, gated by the mode flags, check that the number bounds are valid and that From does
 * not exceed To.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models.Primitives;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Validators;
using System;

namespace CyroRex.Portos.Core.DTOs.Validators
{
    public sealed class IntervalSalesReportContextDtoValidator : BaseFluentValidator<IntervalSalesReportContextDto>
    {
        /// <summary>
        /// Shared instance whose rule set the constructor below builds once.
        /// </summary>
        public static readonly IntervalSalesReportContextDtoValidator Instance =
            new IntervalSalesReportContextDtoValidator();

        public IntervalSalesReportContextDtoValidator()
        {
            RuleFor(m => m.DsrDateFrom)
                .Must(IsDailySalesReportIntervalSpecified)
                    .WithMessage(ValidationMessages.DailySalesReportIntervalNotSpecified);

            RuleFor(m => m.DsrDateFrom)
                .Must(IsIntervalCorrect)
                    .WithMessage(ValidationMessages.InvalidIntervalRange)
                    .When(instance => instance.IsDsrSpecifiedByDate);

            RuleFor(m => m.DsrDateTo)
                .Must(IsDailySalesReportIntervalSpecified)
                    .WithMessage(ValidationMessages.DailySalesReportIntervalNotSpecified);

            RuleFor(m => m.DsrDateTo)
                .Must(IsIntervalCorrect)
                    .WithMessage(ValidationMessages.InvalidIntervalRange)
                    .When(instance => instance.IsDsrSpecifiedByDate);

            RuleFor(m => m.DsrNumberFrom)
                .Must(IsDailySalesReportIntervalSpecified)
                    .WithMessage(ValidationMessages.DailySalesReportIntervalNotSpecified);

            // This check runs whenever the date mode flag is off, so it also reports a missing or
            // invalid From number when neither mode is flagged.
            RuleFor(m => m.DsrNumberFrom)
                .Must(m => m.HasValue && DailySalesReportNumber.IsValid(m.Value))
                    .WithMessage(ValidationMessages.PositiveNonZeroNumber)
                    .When(instance => instance.IsDsrSpecifiedByDate == false);

            // Only the From number has the order rule. From 5 with To 3 gives 5 <= 3, which is
            // false, so one InvalidIntervalRange error lands on DsrNumberFrom, while a reversed
            // date pair reports it on both bounds.
            RuleFor(m => m.DsrNumberFrom)
                .Must(IsIntervalCorrect)
                    .WithMessage(ValidationMessages.InvalidIntervalRange)
                    .When(instance => instance.IsDsrSpecifiedByNumber);

            RuleFor(m => m.DsrNumberTo)
                .Must(IsDailySalesReportIntervalSpecified)
                    .WithMessage(ValidationMessages.DailySalesReportIntervalNotSpecified);

            RuleFor(m => m.DsrNumberTo)
                .Must(m => m.HasValue && DailySalesReportNumber.IsValid(m.Value))
                    .WithMessage(ValidationMessages.PositiveNonZeroNumber)
                    .When(instance => instance.IsDsrSpecifiedByNumber);
        }

        /// <summary>
        /// The property argument is ignored: this overload fits the Must predicate shape for
        /// DateTimeOffset? properties and compares the instance's two bounds, and equal dates pass.
        /// The early return keeps the null-forgiving reads below from running unless the date mode
        /// flag is set.
        /// </summary>
        private static bool IsIntervalCorrect(IntervalSalesReportContextDto instance, DateTimeOffset? property)
        {
            if (instance.IsDsrSpecifiedByDate == false)
            {
                return false;
            }

            return instance.DsrDateFrom!.Value <= instance.DsrDateTo!.Value;
        }

        private static bool IsIntervalCorrect(IntervalSalesReportContextDto instance, uint? property)
        {
            if (instance.IsDsrSpecifiedByNumber == false)
            {
                return false;
            }

            return instance.DsrNumberFrom!.Value <= instance.DsrNumberTo!.Value;
        }

        private static bool IsDailySalesReportIntervalSpecified(IntervalSalesReportContextDto instance, DateTimeOffset? property)
            => IsDailySalesReportIntervalSpecified(instance);

        private static bool IsDailySalesReportIntervalSpecified(IntervalSalesReportContextDto instance, uint? property)
            => IsDailySalesReportIntervalSpecified(instance);

        /// <summary>
        /// Both per-property overloads defer here, so the result is the same whichever bound is
        /// being validated.
        /// </summary>
        private static bool IsDailySalesReportIntervalSpecified(IntervalSalesReportContextDto instance)
            => instance.IsDsrSpecifiedByDate || instance.IsDsrSpecifiedByNumber;
    }
}
