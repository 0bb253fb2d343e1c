/*
 * Checks a Plu model with FluentValidation rules declared in the constructor: required names and
 * labels, unique elements in code and endpoint-name collections, and money, quantity, unit, colour
 * and packaging checks handed to separate property validators. The PLU type decides which fields
 * may be set: receipt items are allowed only on recipe PLUs, and stock value and stock quantity
 * only on stock items. Cross-field rules compare currency labels with the retail price and
 * quantity units with the PLU unit through two static helpers.
 */
using FluentValidation;
using CyroRex.Collections.Extensions;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    public sealed class PluValidator : BaseFluentValidator<Plu>
    {
        /// <summary>
        /// All rules are registered once here; their When clauses decide, for each validated
        /// instance, whether a rule runs.
        /// </summary>
        public PluValidator()
        {
            RuleFor(m => m.StockName)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.ArticleCategoryLabel)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.Codes)
                .SetValidator(new UniqueElementsCollectionPropertyValidator())
                .When(m => m.Codes != null);

            RuleFor(m => m.OrderEndpointNames)
                .SetValidator(new UniqueElementsCollectionPropertyValidator())
                .When(m => m.OrderEndpointNames != null);

            RuleFor(m => m.Name)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.RetailPrice)
                .SetValidator(new NotNullPropertyValidator())
                .SetValidator(new MoneyPropertyValidator());

            // The receipt rules use opposite Type conditions, so only one applies: non-recipe PLUs
            // must carry no receipt items, while each item of a recipe PLU is checked by
            // PluReceiptItemValidator.
            RuleFor(m => m.Receipt)
                .Must(ReceiptMustBeNullOrEmpty)
                .When(plu => plu.Type != PluType.Recipe)
                .WithMessage(ValidationMessages.ReceiptAllowedOnlyOnReceipePLU);

            RuleForEach(m => m.Receipt)
                .SetValidator(new PluReceiptItemValidator())
                .When(m => m.Type == PluType.Recipe);

            RuleForEach(m => m.PriceHistory)
                .SetValidator(new PluPriceHistoryItemValidator())
                .When(m => !m.PriceHistory.IsNullOrEmpty());

            RuleFor(m => m.Unit)
                .SetValidator(new UnitPropertyValidator());

            RuleFor(m => m.Type)
                .NotEqual(PluType.Unknown)
                .WithMessage(ValidationMessages.PluTypeInvalid);

            // Stock value is required for stock items and forbidden for every other type; its
            // amount and currency are checked below only when it is present.
            RuleFor(m => m.StockValue)
                .NotNull()
                .When(m => m.Type == PluType.StockItem)
                .WithMessage(ValidationMessages.NotNull);

            RuleFor(m => m.StockValue)
                .Must(stockValue => !stockValue.HasValue)
                .When(m => m.Type != PluType.StockItem)
                .WithMessage(ValidationMessages.MustBeNull);

            RuleFor(m => m.StockValue)
                .SetValidator(new PositiveAmountMoneyPropertyValidator())
                .When(m => m.StockValue.HasValue);

            RuleFor(m => m.StockValue)
                .Must(CurrencyLabelsMustEqualPluRetailPriceCurrencyLabel)
                .When(m => m.StockValue.HasValue)
                .WithMessage(ValidationMessages.CurrencyLabelsDoNotMatch);

            // Unlike stock value and quantity, last purchase price stays optional for stock items;
            // only non-stock items may not have one.
            RuleFor(m => m.LastPurchasePrice)
                .Must(LastPurchasePrice => !LastPurchasePrice.HasValue)
                .When(m => m.Type != PluType.StockItem)
                .WithMessage(ValidationMessages.MustBeNull);

            RuleFor(m => m.LastPurchasePrice)
                .SetValidator(new MoneyPropertyValidator())
                .When(m => m.LastPurchasePrice.HasValue);

            RuleFor(m => m.LastPurchasePrice)
                .Must(CurrencyLabelsMustEqualPluRetailPriceCurrencyLabel)
                .When(m => m.LastPurchasePrice.HasValue)
                .WithMessage(ValidationMessages.CurrencyLabelsDoNotMatch);

            RuleFor(m => m.StockQuantity)
                .NotNull()
                .When(m => m.Type == PluType.StockItem)
                .WithMessage(ValidationMessages.NotNull);

            RuleFor(m => m.StockQuantity)
                .Must(stockQty => !stockQty.HasValue)
                .When(m => m.Type != PluType.StockItem)
                .WithMessage(ValidationMessages.MustBeNull);

            RuleFor(m => m.StockQuantity)
                .Must(QuantityUnitMustEqualPluUnit)
                .When(m => m.StockQuantity.HasValue)
                .WithMessage(ValidationMessages.UnitsDoNotMatch);

            // A null minimum stock quantity is allowed for any PLU type; the quantity and its unit
            // are checked only when it is set.
            RuleFor(m => m.MinStockQuantity.Value)
                .SetValidator(new PositiveQuantityPropertyValidator())
                .When(m => m.MinStockQuantity.HasValue);

            RuleFor(m => m.MinStockQuantity)
                .Must(QuantityUnitMustEqualPluUnit)
                .When(m => m.MinStockQuantity.HasValue)
                .WithMessage(ValidationMessages.UnitsDoNotMatch);

            RuleFor(m => m.Color)
                .SetValidator(new RGBColorPropertyValidator())
                .When(m => m.Color != null);

            // Null is allowed, but 0 or any negative course number is rejected.
            RuleFor(c => c.CourseNumber)
                .GreaterThan(0)
                .When(c => c.CourseNumber.HasValue)
                .WithMessage(ValidationMessages.PositiveNonZeroNumber);

            RuleFor(m => m.Packaging)
                .SetValidator(new PluPackagingValidator())
                .When(m => m.Packaging != null);
        }

        static bool ReceiptMustBeNullOrEmpty(PluReceipt receipt)
        {
            return receipt.IsNullOrEmpty();
        }

        /// <summary>
        /// Returns true for an absent amount, which leaves presence to the NotNull and MustBeNull
        /// rules; otherwise the labels must match exactly, so a retail price labelled "EUR" with a
        /// stock value labelled "USD" fails with CurrencyLabelsDoNotMatch.
        /// </summary>
        static bool CurrencyLabelsMustEqualPluRetailPriceCurrencyLabel(Plu plu, Money? money)
        {
            if (!money.HasValue)
            {
                return true;
            }
            else
            {
                return plu.RetailPrice.CurrencyLabel == money.Value.CurrencyLabel;
            }
        }

        /// <summary>
        /// Follows the same pattern for units: an absent quantity passes, otherwise the quantity's
        /// unit must equal Plu.Unit, so a stock quantity in any other unit fails with
        /// UnitsDoNotMatch.
        /// </summary>
        static bool QuantityUnitMustEqualPluUnit(Plu plu, Quantity? quantity)
        {
            if (!quantity.HasValue)
            {
                return true;
            }
            else
            {
                return plu.Unit == quantity.Value.Unit;
            }
        }
    }
}
