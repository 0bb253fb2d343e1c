/*
 * Registers the rules for a StockTransfer: its type, optional company and partner details, its
 * creator, its currency label, its discount rate and each of its items. Nested objects are handed
 * to their own validators. Those validators run only when the object is present.
 */
using System;
using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Defines a deribative validator of the <see cref="BaseFluentValidator{T}"/> class that's capable of validating <see cref="StockTransfer"/> type entities.
    /// </summary>
    public sealed class StockTransferValidator : BaseFluentValidator<StockTransfer>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StockTransferValidator"/> class.
        /// </summary>
        public StockTransferValidator()
        {
            // The Unknown type is rejected, as in the numbering rules.
            DefaultValidatorOptions.WithMessage<StockTransfer, StockTransferType>(
                RuleFor(m => m.Type).NotEqual(StockTransferType.Unknown),
                ValidationMessages.InvalidStockTransferCategory
            );
            // A null Company is not an error here; only a supplied one is checked in depth.
            DefaultValidatorOptions
                .When<StockTransfer, StockTransferCompanyInfo>(
                    RuleFor(m => m.Company).SetValidator(new StockTransferCompanyInfoValidator()),
                    m => m.Company != null
                );
            // Partner follows the same rule as Company: null passes and a supplied value is
            // validated.
            DefaultValidatorOptions
                .When<StockTransfer, StockTransferCompanyInfo>(
                    RuleFor(m => m.Partner).SetValidator(new StockTransferCompanyInfoValidator()),
                    m => m.Partner != null
                );
            // Unlike Company and Partner, the creator is mandatory.
            DefaultValidatorOptions.WithMessage<StockTransfer, UserInfo>(
                RuleFor(m => m.CreatedBy).NotNull(),
                ValidationMessages.NotNull
            );
            // The label and rate checks come from reusable property validators rather than inline
            // rules.
            RuleFor(m => m.CurrencyLabel).SetValidator(new CurrencyLabelPropertyValidator());
            RuleFor(t => t.DiscountRate).SetValidator(new DiscountRatePropertyValidator());
            // A null item list is skipped, and an empty one passes with nothing to check.
            DefaultValidatorOptions
                .When<StockTransfer, StockTransferItem>(
                    RuleForEach(m => m.Items).SetValidator(new StockTransferItemValidator()),
                    m => m.Items != null
                );
        }
    }
}
