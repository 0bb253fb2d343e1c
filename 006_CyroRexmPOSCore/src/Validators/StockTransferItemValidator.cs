/*
 * Requires a stock-transfer item to carry a source PLU, a destination PLU or both. Whichever PLUs
 * are present are validated with StockTransferItemPluValidator.
 */
using FluentValidation;

using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>Stock transfer item validator.</summary>
    public sealed class StockTransferItemValidator : BaseFluentValidator<StockTransferItem>
    {
        /// <summary>Initializes a new instance of the <see cref="StockTransferItemValidator"/> class.</summary>
        public StockTransferItemValidator()
        {
            // When both PLUs are null, this rule and its mirror below each fail, giving one error
            // per property. When either PLU is set, neither rule fires.
            RuleFor(m => m.SourcePlu)
                .NotNull().WithMessage(ValidationMessages.NotNull)
                .When(m => m.DestinationPlu == null);

            // The When guard keeps the child validator off a null PLU, which the not-null rule
            // above already covers.
            RuleFor(m => m.SourcePlu)
                .SetValidator(new StockTransferItemPluValidator())
                .When(m => m.SourcePlu != null);

            RuleFor(m => m.DestinationPlu)
                .NotNull().WithMessage(ValidationMessages.NotNull)
                .When(m => m.SourcePlu == null);

            RuleFor(m => m.DestinationPlu)
                .SetValidator(new StockTransferItemPluValidator())
                .When(m => m.DestinationPlu != null);
        }
    }
}
