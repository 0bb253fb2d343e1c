/*
 * Requires a PluId to have a non-empty StockName; PluReceiptItemValidator runs this check on each
 * receipt item's PluId.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class PluIdValidator : BaseFluentValidator<PluId>
    {
        public static readonly PluIdValidator Instance = new PluIdValidator();

        public PluIdValidator()
        {
            this.RuleFor(m => m.StockName).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
        }
    }
}
