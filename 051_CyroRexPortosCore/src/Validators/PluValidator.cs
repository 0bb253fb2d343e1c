/*
 * Declares the FluentValidation rules for a Plu. The constructor registers every rule, and each
 * When uses ApplyConditionTo.AllValidators so its condition gates the whole chain before it. Item
 * type decides which fields are required or must stay null: stock values and quantities only on
 * stock items, receipts only on recipes. Nested receipt, price history, packaging, image and
 * ordering data go to their own child validators. The private static predicates at the end check
 * that optional prices use RetailPrice's currency label and that quantities use the Plu's Unit.
 */
using FluentValidation;
using CyroRex.Collections.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators;

public sealed class PluValidator : BaseFluentValidator<Plu> {
  public PluValidator() {
    RuleFor(m => m.StockName).NotEmpty().WithMessage(ValidationMessages.NotEmpty);

    RuleFor(m => m.ArticleCategoryLabel).NotEmpty().WithMessage(ValidationMessages.NotEmpty);

    // Null collections skip the uniqueness check entirely; only a present collection is checked.
    RuleFor(m => m.Codes!)
      .ContainsUniqueElements()
      .When(m => m.Codes != null, ApplyConditionTo.AllValidators);

    RuleFor(m => m.OrderEndpointNames!)
      .ContainsUniqueElements()
      .When(m => m.OrderEndpointNames != null, ApplyConditionTo.AllValidators);

    RuleFor(m => m.Name).NotEmpty().WithMessage(ValidationMessages.NotEmpty);

    RuleFor(m => m.RetailPrice).NotNull().UnitPrice();

    // A non-recipe Plu passes only when Receipt is null or has no items.
    RuleFor(m => m.Receipt!)
      .Must(ReceiptMustBeNullOrEmpty)
      .When(plu => plu.Type != PluType.Recipe, ApplyConditionTo.AllValidators)
      .WithMessage(ValidationMessages.ReceiptAllowedOnlyOnReceipePLU);

    // Receipt items are validated one by one only when the Plu is a recipe.
    RuleForEach(m => m.Receipt!)
      .SetValidator(new PluReceiptItemValidator())
      .When(m => m.Type == PluType.Recipe, ApplyConditionTo.AllValidators);

    RuleForEach(m => m.PriceHistory!)
      .SetValidator(new PluPriceHistoryItemValidator())
      .When(m => !m.PriceHistory.IsNullOrEmpty(), ApplyConditionTo.AllValidators);

    RuleFor(m => m.Unit).AsUnit();

    // This rule and the next make StockValue required exactly for stock items. A StockItem with a
    // null StockValue fails here, and a Recipe with a value fails the next rule.
    RuleFor(m => m.StockValue)
      .NotNull()
      .When(m => m.Type == PluType.StockItem, ApplyConditionTo.AllValidators)
      .WithMessage(ValidationMessages.NotNull);

    RuleFor(m => m.StockValue)
      .Must(stockValue => !stockValue.HasValue)
      .When(m => m.Type != PluType.StockItem, ApplyConditionTo.AllValidators)
      .WithMessage(ValidationMessages.MustBeNull);

    RuleFor(m => m.StockValue)
      .PositiveOrZeroUnitPrice()
      .When(m => m.StockValue.HasValue, ApplyConditionTo.AllValidators);

    // Which currency overload runs depends on StockValue's declared type. Either one compares its
    // label with RetailPrice's label.
    RuleFor(m => m.StockValue)
      .Must(CurrencyLabelsMustEqualPluRetailPriceCurrencyLabel)
      .When(m => m.StockValue.HasValue, ApplyConditionTo.AllValidators)
      .WithMessage(ValidationMessages.CurrencyLabelsDoNotMatch);

    // Unlike StockValue, LastPurchasePrice is optional for stock items; it is only forbidden on
    // other types.
    RuleFor(m => m.LastPurchasePrice)
      .Must(LastPurchasePrice => !LastPurchasePrice.HasValue)
      .When(m => m.Type != PluType.StockItem, ApplyConditionTo.AllValidators)
      .WithMessage(ValidationMessages.MustBeNull);

    RuleFor(m => m.LastPurchasePrice)
      .UnitPrice()
      .When(m => m.LastPurchasePrice.HasValue, ApplyConditionTo.AllValidators);

    RuleFor(m => m.LastPurchasePrice)
      .Must(CurrencyLabelsMustEqualPluRetailPriceCurrencyLabel)
      .When(m => m.LastPurchasePrice.HasValue, ApplyConditionTo.AllValidators)
      .WithMessage(ValidationMessages.CurrencyLabelsDoNotMatch);

    RuleFor(m => m.StockQuantity)
      .NotNull()
      .When(m => m.Type == PluType.StockItem, ApplyConditionTo.AllValidators)
      .WithMessage(ValidationMessages.NotNull);

    RuleFor(m => m.StockQuantity)
      .Must(stockQty => !stockQty.HasValue)
      .When(m => m.Type != PluType.StockItem, ApplyConditionTo.AllValidators)
      .WithMessage(ValidationMessages.MustBeNull);

    RuleFor(m => m.StockQuantity)
      .Must(QuantityUnitMustEqualPluUnit)
      .When(m => m.StockQuantity.HasValue, ApplyConditionTo.AllValidators)
      .WithMessage(ValidationMessages.UnitsDoNotMatch);

    // Reading .Value cannot throw here, because the HasValue condition is checked before the
    // property is read.
    RuleFor(m => m.MinStockQuantity!.Value)
      .PositiveOrZeroQuantity()
      .When(m => m.MinStockQuantity.HasValue, ApplyConditionTo.AllValidators);

    RuleFor(m => m.MinStockQuantity!)
      .Must(QuantityUnitMustEqualPluUnit)
      .When(m => m.MinStockQuantity.HasValue, ApplyConditionTo.AllValidators)
      .WithMessage(ValidationMessages.UnitsDoNotMatch);

    RuleFor(m => m.Color!)
      .AsRgbColor()
      .When(m => m.Color != null, ApplyConditionTo.AllValidators);

    // A course number is optional, but when it is set it must be at least 1, so 0 fails.
    RuleFor(c => c.CourseNumber)
      .GreaterThan(0)
      .When(c => c.CourseNumber.HasValue, ApplyConditionTo.AllValidators)
      .WithMessage(ValidationMessages.PositiveNonZeroNumber);

    RuleFor(m => m.Packaging)
      .SetValidator(new PluPackagingValidator())
      .When(m => m.Packaging != null, ApplyConditionTo.AllValidators);

    RuleForEach(m => m.Images)
      .SetValidator(new PluImageValidator())
      .When(m => m.Images != null, ApplyConditionTo.AllValidators);

    RuleForEach(m => m.Ordering)
      .SetValidator(new PluOrderingItemValidator())
      .When(m => m.Ordering != null, ApplyConditionTo.AllValidators);
  }

  /// <summary>
  /// Returns true for a null receipt or one with zero items.
  /// </summary>
  private static bool ReceiptMustBeNullOrEmpty(PluReceipt? receipt) => receipt.IsNullOrEmpty();

  /// <summary>
  /// A missing price passes. A price labelled "USD" on a Plu whose RetailPrice is labelled "EUR"
  /// fails.
  /// </summary>
  private static bool CurrencyLabelsMustEqualPluRetailPriceCurrencyLabel(Plu plu, Price? money) {
    return money is null || plu.RetailPrice.CurrencyLabel == money.Value.CurrencyLabel;
  }

  private static bool CurrencyLabelsMustEqualPluRetailPriceCurrencyLabel(Plu plu, UnitPrice? unitPrice) {
    return !unitPrice.HasValue || plu.RetailPrice.CurrencyLabel == unitPrice.Value.CurrencyLabel;
  }

  /// <summary>
  /// A null quantity passes; otherwise the quantity's Unit must equal the Plu's Unit exactly.
  /// </summary>
  private static bool QuantityUnitMustEqualPluUnit(Plu plu, Math.Quantity? quantity) {
    return quantity is null || plu.Unit == quantity.Value.Unit;
  }
}
