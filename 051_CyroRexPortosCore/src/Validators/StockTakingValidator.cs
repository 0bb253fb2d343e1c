/*
 * Validates a stock taking as a whole: it needs a creator, ClosedAt and ClosedBy must be set
 * together, the currency label must pass its own validator, and each item goes through
 * StockTakingItemValidator.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class StockTakingValidator : BaseFluentValidator<StockTaking>
    {
        public StockTakingValidator()
        {
            RuleFor(m => m.CreatedBy)
                .NotNull()
                .WithMessage(ValidationMessages.NotNull);

            // These two rules mirror each other. Setting either closing field without the other
            // fails, while leaving both unset (still open) passes.
            RuleFor(m => m.ClosedAt)
                .NotNull()
                .WithMessage(ValidationMessages.NotNull)
                .When(m => m.ClosedBy != null);

            RuleFor(m => m.ClosedBy)
                .NotNull()
                .WithMessage(ValidationMessages.NotNull)
                .When(m => m.ClosedAt.HasValue);

            RuleFor(m => m.CurrencyLabel)
                .SetValidator(new CurrencyLabelPropertyValidator<StockTaking>());

            // A null Items collection is skipped rather than reported.
            RuleForEach(m => m.Items)
                .SetValidator(new StockTakingItemValidator())
                .When(m => m.Items != null);
        }
    }
}
