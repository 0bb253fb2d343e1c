/*
 * Checks one stock-taking item: its PLU must be present and pass StockTakingItemPluValidator, and
 * a recorded actual quantity must use the same unit as the expected quantity. The unit check runs
 * only when ActualQuantity has a value, so an item not yet counted passes it.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class StockTakingItemValidator : BaseFluentValidator<StockTakingItem>
    {
        public static readonly StockTakingItemValidator Instance = new StockTakingItemValidator();

        public StockTakingItemValidator()
        {
            RuleFor(m => m.Plu).NotNull();

            RuleFor(m => m.Plu)
                .SetValidator(new StockTakingItemPluValidator());

            // A null Plu is reported by the NotNull rule above. An actual quantity in kg against
            // an expected quantity in pieces fails with UnitsDoNotMatch.
            RuleFor(m => m.ActualQuantity)
                .Must(UnitMustMatchExpectedQuantity)
                .When(m => m.ActualQuantity.HasValue)
                .WithMessage(ValidationMessages.UnitsDoNotMatch);
        }

        /// <summary>
        /// The second argument receives ActualQuantity. A null value returns true, though the When
        /// clause already keeps null from reaching this method.
        /// </summary>
        private bool UnitMustMatchExpectedQuantity(StockTakingItem item, Math.Quantity? expectedQuantity)
        {
            return expectedQuantity.HasValue
                ? expectedQuantity.Value.Unit == item.ExpectedQuantity.Unit
                : true;
        }
    }
}
