/*
 * Validates a transfer item that must have at least one of SourcePlu and DestinationPlu. Each side
 * that is present is checked with StockTransferItemPluValidator.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class StockTransferItemValidator : BaseFluentValidator<StockTransferItem>
    {
        public static readonly StockTransferItemValidator Instance = new StockTransferItemValidator();

        public StockTransferItemValidator()
        {
            // The paired NotNull rules fire only when the other side is missing. If both are null,
            // each gets its own NotNull error.
            RuleFor(m => m.SourcePlu)
                .NotNull()
                .WithMessage(ValidationMessages.NotNull)
                .When(m => m.DestinationPlu == null);

            // When both sides are present, both are fully validated.
            RuleFor(m => m.SourcePlu)
                .SetValidator(new StockTransferItemPluValidator())
                .When(m => m.SourcePlu != null);

            RuleFor(m => m.DestinationPlu)
                .NotNull()
                .WithMessage(ValidationMessages.NotNull)
                .When(m => m.SourcePlu == null);

            RuleFor(m => m.DestinationPlu)
                .SetValidator(new StockTransferItemPluValidator())
                .When(m => m.DestinationPlu != null);
        }
    }
}
