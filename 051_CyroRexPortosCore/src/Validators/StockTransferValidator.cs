/*
 * Validates a stock transfer before it is used. Its type must be set and its creator present, and
 * shared rules check the currency label and discount rate. The company, the partner and each item
 * go to their own validators, but only when they are present.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators;

public sealed class StockTransferValidator : BaseFluentValidator<StockTransfer>
{
    public StockTransferValidator()
    {
        RuleFor(m => m.Type)
            .NotEqual(StockTransferType.Unknown)
            .WithMessage(ValidationMessages.InvalidStockTransferCategory);

        // Company and partner share one validator type. A null value skips the nested check rather
        // than failing it.
        When(m => m.Company != null,
            () => RuleFor(m => m.Company)
                .SetValidator(new StockTransferCompanyInfoValidator()!));

        When(m => m.Partner != null,
            () => RuleFor(m => m.Partner)
                .SetValidator(new StockTransferCompanyInfoValidator()!));

        RuleFor(m => m.CreatedBy)
            .NotNull()
            .WithMessage(ValidationMessages.NotNull);

        RuleFor(m => m.CurrencyLabel)
            .SetValidator(new CurrencyLabelPropertyValidator<StockTransfer>());

        RuleFor(t => t.DiscountRate)
            .DiscountRate();

        When(m => m.Items != null,
            () => RuleForEach(m => m.Items)!
                .SetValidator(new StockTransferItemValidator()!));
    }
}
