/*
 * Defines the rules for a stock-transfer item's PLU. The stock name and name must be non-empty,
 * and the retail price must be present and pass MoneyPropertyValidator. The quantity goes through
 * NonZeroQuantityPropertyValidator and the discount rate through DiscountRatePropertyValidator.
 */
using FluentValidation;

using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;
using CyroRex.Math;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>Stock transfer item PLU validator.</summary>
    public sealed class StockTransferItemPluValidator : BaseFluentValidator<StockTransferItemPlu>
    {
        /// <summary>Initializes a new instance of the <see cref="StockTransferItemPluValidator"/> class.</summary>
        public StockTransferItemPluValidator()
        {
            RuleFor(m => m.StockName)
                .NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.Name)
                .NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            // The not-null check runs before the money check on the same rule.
            RuleFor(m => m.UnitRetailPrice)
                .SetValidator(new NotNullPropertyValidator())
                .SetValidator(new MoneyPropertyValidator());

            RuleFor(m => m.Quantity)
                .SetValidator(new NonZeroQuantityPropertyValidator());

            RuleFor(m => m.DiscountRate)
                .SetValidator(new DiscountRatePropertyValidator());
        }
    }
}
