/*
 * Validates a numbering definition: a known transfer type, a non-empty format, and a non-null,
 * non-empty list of intervals. Each interval is then checked by
 * StockTransferIntervalNumberingValidator.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class StockTransferNumberingValidator : BaseFluentValidator<StockTransferNumbering>
    {
        public StockTransferNumberingValidator()
        {
            // StockTransferType.Unknown is treated as an invalid category.
            RuleFor(m => m.Type)
                .NotEqual(StockTransferType.Unknown)
                .WithMessage(ValidationMessages.InvalidStockTransferCategory);

            RuleFor(m => m.Format)
                .NotNull()
                .WithMessage(ValidationMessages.NotNull);

            // NotEmpty also fails on null, so a null Format can draw errors from both rules.
            RuleFor(m => m.Format)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.Numberings)
                .NotNull()
                .WithMessage(ValidationMessages.NotNull);

            // This rule runs only for a non-null list. An empty list fails with
            // CollectionCannotBeEmpty, while null is left to the NotNull rule above.
            RuleFor(m => m.Numberings)
                .Must(i => i != null && i.Count > 0)
                .WithMessage(ValidationMessages.CollectionCannotBeEmpty)
                .When(m => m.Numberings != null);

            // Per-interval validation runs only when there is at least one interval.
            RuleForEach(m => m.Numberings)
                .SetValidator(new StockTransferIntervalNumberingValidator())
                .When(m => m.Numberings != null && m.Numberings.Count > 0);
        }
    }
}
