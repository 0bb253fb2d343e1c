/*
 * Checks that a numbering interval's period has a positive Amount.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class StockTransferIntervalNumberingPeriodValidator : BaseFluentValidator<StockTransferNumberingIntervalPeriod>
    {
        public static readonly StockTransferIntervalNumberingPeriodValidator Instance = new StockTransferIntervalNumberingPeriodValidator();

        public StockTransferIntervalNumberingPeriodValidator()
        {
            // Amount is compared with an unsigned zero, so the smallest accepted value is 1. The
            // message is formatted with that 1 once, when the validator is built.
            RuleFor(m => m.Amount)
                .GreaterThan(0u)
                .WithMessage(string.Format(ValidationMessages.MinValueFormat, 1));
        }
    }
}
