/*
 * Validates a stock taking. The creator is required, and the closing time and the closer must be
 * set together. The currency label goes through CurrencyLabelPropertyValidator, and every item is
 * checked with StockTakingItemValidator.
 */
using FluentValidation;

using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>Stock taking validator.</summary>
    public sealed class StockTakingValidator : BaseFluentValidator<StockTaking>
    {
        /// <summary>Initializes a new instance of the <see cref="StockTakingValidator"/> class.</summary>
        public StockTakingValidator()
        {
            RuleFor(m => m.CreatedBy)
                .NotNull().WithMessage(ValidationMessages.NotNull);

            // Works as a pair with the next rule: ClosedBy set with ClosedAt null fails here, the
            // reverse case fails below, and both null passes.
            RuleFor(m => m.ClosedAt)
                .NotNull().WithMessage(ValidationMessages.NotNull)
                .When(m => m.ClosedBy != null);

            RuleFor(m => m.ClosedBy)
                .NotNull().WithMessage(ValidationMessages.NotNull)
                .When(m => m.ClosedAt.HasValue);

            RuleFor(m => m.CurrencyLabel)
                .SetValidator(new CurrencyLabelPropertyValidator());

            RuleForEach(m => m.Items)
                .SetValidator(new StockTakingItemValidator())
                .When(m => m.Items != null);
        }
    }
}
