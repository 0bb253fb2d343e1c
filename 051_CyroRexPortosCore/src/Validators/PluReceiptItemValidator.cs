/*
 * Checks a receipt item: PluId goes through a nested PluIdValidator, so an empty StockName fails
 * here too, and Quantity must be non-zero.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class PluReceiptItemValidator : BaseFluentValidator<PluReceiptItem>
    {
        public static readonly PluReceiptItemValidator Instance = new PluReceiptItemValidator();

        public PluReceiptItemValidator()
        {
            this.RuleFor(m => m.PluId).SetValidator(new PluIdValidator());

            this.RuleFor(m => m.Quantity).NonZeroQuantity();
        }
    }
}
