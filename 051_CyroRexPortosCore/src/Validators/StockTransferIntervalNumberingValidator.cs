/*
 * Validates one numbering interval: its current number must be at least 1, and its Period is
 * passed to the period validator.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class StockTransferIntervalNumberingValidator : BaseFluentValidator<StockTransferNumberingInterval>
    {
        public StockTransferIntervalNumberingValidator()
        {
            RuleFor(m => m.CurrentNumber)
                .GreaterThan(0u)
                .WithMessage(string.Format(ValidationMessages.MinValueFormat, 1));

            // Delegates Amount > 0 checking for the nested period.
            RuleFor(m => m.Period)
                .SetValidator(new StockTransferIntervalNumberingPeriodValidator());
        }
    }
}
