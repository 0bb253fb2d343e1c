/*
 * Validates one stock-taking item: its PLU must be present and pass StockTakingItemPluValidator,
 * and a recorded actual quantity must use the same unit as the expected quantity.
 */
using FluentValidation;

using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;
using CyroRex.Math;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>Stock taking item validator.</summary>
    public sealed class StockTakingItemValidator : BaseFluentValidator<StockTakingItem>
    {
        /// <summary>Initializes a new instance of the <see cref="StockTakingItemValidator"/> class.</summary>
        public StockTakingItemValidator()
        {
            RuleFor(m => m.Plu)
                .SetValidator(new NotNullPropertyValidator());

            // FluentValidation does not run a child validator on a null property, so the separate
            // rule above reports a missing PLU.
            RuleFor(m => m.Plu)
                .SetValidator(new StockTakingItemPluValidator());

            RuleFor(m => m.ActualQuantity)
                .Must(UnitMustMatchExpectedQuantity).When(m => m.ActualQuantity.HasValue)
                .WithMessage(ValidationMessages.UnitsDoNotMatch);
        }

        /// <summary>
        /// Despite its name, the second argument receives the ActualQuantity value. Null passes;
        /// otherwise only the units are compared, not the amounts.
        /// </summary>
        private bool UnitMustMatchExpectedQuantity(StockTakingItem item, Quantity? expectedQuantity)
        {
            return expectedQuantity.HasValue
                ? expectedQuantity.Value.Unit == item.ExpectedQuantity.Unit
                : true;
        }
    }
}
