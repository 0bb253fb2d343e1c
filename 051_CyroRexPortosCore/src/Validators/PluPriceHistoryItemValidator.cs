/*
 * Requires a PluPriceHistoryItem's RetailPrice to be non-null and to pass the UnitPrice rule;
 * Instance offers a shared copy.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class PluPriceHistoryItemValidator : BaseFluentValidator<PluPriceHistoryItem>
    {
        public static readonly PluPriceHistoryItemValidator Instance = new PluPriceHistoryItemValidator();

        public PluPriceHistoryItemValidator()
        {
            this.RuleFor(m => m.RetailPrice).NotNull().UnitPrice();
        }
    }
}
