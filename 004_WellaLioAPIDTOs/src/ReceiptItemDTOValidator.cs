/*
 * Validates a receipt item DTO with FluentValidation, checking several fields against the item's
 * Type and the price fields against each other. Each RuleFor is evaluated on its own, so one item
 * can report several errors. Within a rule, Cascade Stop ends the chain at the first failure,
 * which lets later checks rely on earlier ones.
 */
using System;

using FluentValidation;

using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class ReceiptItemDTOValidator : FluentValidator<ReceiptItemDTO>
{
  /// <summary>
  /// Shared instance; the constructor builds the rules once.
  /// </summary>
  public static readonly ReceiptItemDTOValidator Instance = new();

  public ReceiptItemDTOValidator()
  {
    RuleFor(m => m.Name)
      .Cascade(CascadeMode.Stop)
      .NotNull()
      .Must(ReceiptItemName.IsValid)
      .WithMessage(Resources.ValidationMessages.InvalidReceiptItemName);

    // IsValid runs first, so the cast to UnitPriceAmount in the sign check only sees valid values.
    // The custom message is attached to the sign check alone.
    RuleFor(m => m.UnitPrice)
      .Cascade(CascadeMode.Stop)
      .Must(UnitPriceAmount.IsValid)
      .Must((model, amount) => HaveCorrectSignForGivenItemType(model.Type, (UnitPriceAmount)amount))
      .WithMessage(Resources.ValidationMessages.IncorrectUnitPriceSignForGivenItemType);

    RuleFor(m => m.Quantity)
      .Cascade(CascadeMode.Stop)
      .NotNull()
      .SetValidator(QuantityDTOValidator.Instance);

    // The second Must ensures Quantity is present and valid before the product check reads
    // model.Quantity.Amount. For example, a unit price of 2.50 and a quantity of 3 require the
    // price to equal their product.
    RuleFor(m => m.Price)
      .Cascade(CascadeMode.Stop)
      .Must(Amount.IsValid)
      .Must((model, amount) => model.Quantity != null && Quantity.IsAmountValid(model.Quantity.Amount) && UnitPriceAmount.IsValid(model.UnitPrice))
      .Must((model, amount) => BeEqualToMultiplicationOfUnitPriceAndQuantity(model, amount))
      .WithMessage(Resources.ValidationMessages.PriceMustBeEqualToMultiplicationOfUnitPriceAndQuantity);

    RuleFor(m => m.ReferenceReceiptId)
      .Null()
        .When(m => m.Type is
          ReceiptItemType.Positive or
          ReceiptItemType.ReturnedContainer or
          ReceiptItemType.Discount or
          ReceiptItemType.Advance or
          ReceiptItemType.Voucher);

    // The When condition covers both NotNull and Must, so Returned and Correction items need a
    // reference id in a valid format.
    RuleFor(m => m.ReferenceReceiptId)
      .Cascade(CascadeMode.Stop)
      .NotNull()
      .Must(ReferenceReceiptId.IsValid)
        .When(m => m.Type is ReceiptItemType.Returned or ReceiptItemType.Correction)
      .WithMessage(Resources.ValidationMessages.InvalidReferenceReceiptIdFormat);

    RuleFor(m => m.VatRate)
      .Must(VatRate.IsValid)
      .WithMessage(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.ValidationMessages.InvalidVatRateRangeFormat, 0m, 100m));

    RuleFor(m => m.VatRate)
      .Null()
        .When(m => m.Type is ReceiptItemType.ReturnedContainer)
      .WithMessage(Resources.ValidationMessages.ReturnedContainerMustBeNonTaxable);

    // A null VAT rate, meaning non-taxable, passes only for types that allow it. The rule above
    // additionally requires it for returned containers.
    RuleFor(m => m.VatRate)
      .NotNull()
      .When(m => !m.Type.IsNonTaxableVatRateAllowed())
      .WithMessage(Resources.ValidationMessages.NonTaxableItemMustBeOfPositiveDiscountReturnedContainerOrCorrectionType);

    // SpecialRegulation is allowed only when VatRate is null or zero. An invalid rate skips this
    // check, because the first VatRate rule already reports it.
    RuleFor(m => m.SpecialRegulation)
      .Null()
        .When(m => VatRate.IsValid(m.VatRate) && m.VatRate.HasValue && (VatRate)m.VatRate != VatRate.Zero)
      .WithMessage(Resources.ValidationMessages.SpecialRegulationIsOnlyAllowedForVatFreeOrNonTaxableItems);

    RuleFor(m => m.VoucherNumber)
      .Null()
        .When(m => m.Type is not ReceiptItemType.Voucher);

    RuleFor(m => m.VoucherNumber)
      .Cascade(CascadeMode.Stop)
      .NotEmpty()
      .Must(VoucherNumber.IsValid)
        .When(m => m.Type is ReceiptItemType.Voucher)
      .WithMessage(Resources.ValidationMessages.InvalidVoucherFormat);

    RuleFor(m => m.Seller)
      .SetValidator(SellerDTOValidator.Instance)
        .When(m => m.Seller is not null);
  }

  /// <summary>
  /// Fails when a positive type has a negative price or a negative type has a positive price. A
  /// type in neither group passes with any sign.
  /// </summary>
  private static bool HaveCorrectSignForGivenItemType(ReceiptItemType type, UnitPriceAmount unitPrice)
  {
    if (type.IsPositiveItemType() && unitPrice.IsNegative)
    {
      return false;
    }
    if (type.IsNegativeItemType() && unitPrice.IsPositive)
    {
      return false;
    }

    return true;
  }

  private static bool BeEqualToMultiplicationOfUnitPriceAndQuantity(ReceiptItemDTO receiptItem, decimal price)
  {
    UnitPriceAmount unitPrice = new(receiptItem.UnitPrice);
    Quantity quantity = new(receiptItem.Quantity.Amount);
    return unitPrice * quantity == (Amount)price;
  }
}
