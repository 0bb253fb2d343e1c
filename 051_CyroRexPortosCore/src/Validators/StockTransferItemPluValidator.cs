/*
 * Validates the product line on one side of a stock transfer: stock and product names must be
 * non-empty, and the price, quantity and discount rate go through shared rule extensions.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class StockTransferItemPluValidator : BaseFluentValidator<StockTransferItemPlu>
    {
        public static readonly StockTransferItemPluValidator Instance = new StockTransferItemPluValidator();

        public StockTransferItemPluValidator()
        {
            RuleFor(m => m.StockName)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.Name)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);

            // A null price is reported here before the UnitPrice rule applies.
            RuleFor(m => m.UnitRetailPrice)
                .NotNull()
                .UnitPrice();

            // Quantity and discount rules come from the extensions NonZeroQuantity and
            // DiscountRate.
            RuleFor(m => m.Quantity)
                .NonZeroQuantity();

            RuleFor(m => m.DiscountRate)
                .DiscountRate();
        }
    }
}
