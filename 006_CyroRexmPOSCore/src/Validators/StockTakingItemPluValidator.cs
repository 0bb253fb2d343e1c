/*
 * Defines the rules for a stock-taking item's PLU. The stock name, article category label and name
 * must be non-empty, and both unit prices must be present. The purchase price then goes through
 * PositiveMoneyPropertyValidator, while the retail price uses MoneyPropertyValidator, so the two
 * prices face different checks.
 */
using FluentValidation;

using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;
using CyroRex.Math;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>Stock taking item PLU validator.</summary>
    public sealed class StockTakingItemPluValidator : BaseFluentValidator<StockTakingItemPlu>
    {
        /// <summary>Initializes a new instance of the <see cref="StockTakingItemPluValidator"/> class.</summary>
        public StockTakingItemPluValidator()
        {
            RuleFor(m => m.StockName)
                .NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.ArticleCategoryLabel)
                .NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.Name)
                .NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            // Both property validators sit on one rule, with the not-null check first.
            RuleFor(m => m.UnitPurchasePrice)
                .SetValidator(new NotNullPropertyValidator())
                .SetValidator(new PositiveMoneyPropertyValidator());

            RuleFor(m => m.UnitRetailPrice)
                .SetValidator(new NotNullPropertyValidator())
                .SetValidator(new MoneyPropertyValidator());
        }
    }
}
