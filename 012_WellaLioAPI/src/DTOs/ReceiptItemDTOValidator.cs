/*
 * Checks a receipt item DTO against FluentValidation rules declared once in the constructor. The
 * rules cover the name, the unit price and its sign for the item type, the quantity through a
 * nested validator, and a price that must equal unit price times quantity. They also tie the
 * reference receipt id and voucher number to the item type, and check the VAT rate, the special
 * regulation and an optional seller. Stop-on-first-failure cascades make each later check run only
 * on values the earlier checks accepted.
 */
using FluentValidation;
using WellaLio.Core;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Validation;
using WellaLio.Core.Extensions;
using WellaLio.Core.Resources;
using System;

namespace WellaLio.API.DTOs
{
  public sealed class ReceiptItemDTOValidator : FluentValidator<ReceiptItemDTO>
  {
    #region Props

    /// <summary>
    /// Shared instance, so the rule set is built once and reused.
    /// </summary>
    public static ReceiptItemDTOValidator Instance { get; } =
      new ReceiptItemDTOValidator();

    #endregion

    #region Ctor

    public ReceiptItemDTOValidator()
    {
      this.RuleFor(m => m.Name)
        .Cascade(CascadeMode.StopOnFirstFailure)
        .NotNull()
        .Must(ReceiptItemName.IsValid)
        .WithMessage(ValidationMessages.InvalidReceiptItemName);

      // The cast inside the sign check runs only after IsValid passed. WithMessage attaches to the
      // sign check alone, so an invalid amount gets the default message.
      this.RuleFor(m => m.UnitPrice)
        .Cascade(CascadeMode.StopOnFirstFailure)
        .Must(UnitPriceAmount.IsValid)
        .Must((model, amount) =>
          HaveCorrectSignForGivenItemType(model.Type, (UnitPriceAmount)amount))
        .WithMessage(ValidationMessages.IncorrectUnitPriceSignForGivenItemType);

      this.RuleFor(m => m.Quantity)
        .Cascade(CascadeMode.StopOnFirstFailure)
        .NotNull()
        .SetValidator(QuantityDTOValidator.Instance);

      // The middle check guards the last one: BeEqualTo… dereferences Quantity and builds value
      // objects, which is done only when quantity is present and both inputs are valid.
      this.RuleFor(m => m.Price)
        .Cascade(CascadeMode.StopOnFirstFailure)
        .Must(Amount.IsValid)
        .Must((model, amount) =>
          model.Quantity != null &&
          Quantity.IsAmountValid(model.Quantity.Amount) &&
          UnitPriceAmount.IsValid(model.UnitPrice))
        .Must(BeEqualToMultiplicationOfUnitPriceAndQuantity)
        .WithMessage(ValidationMessages.PriceMustBeEqualToMultiplicationOfUnitPriceAndQuantity);

      // These item types must not carry a reference receipt id.
      this.RuleFor(m => m.ReferenceReceiptId)
        .Null()
        .When(m =>
        {
          var notStornos =
            m.Type == ReceiptItemType.Positive ||
            m.Type == ReceiptItemType.Negative ||
            m.Type == ReceiptItemType.OtherVat ||
            m.Type == ReceiptItemType.OtherVatNone;

          return notStornos || m.Type == ReceiptItemType.VoucherItem;
        });

      // Storno and discount items must carry a valid one; any other type is left unchecked by both
      // rules.
      this.RuleFor(m => m.ReferenceReceiptId)
        .Cascade(CascadeMode.StopOnFirstFailure)
        .NotNull()
        .Must(ReferenceReceiptId.IsValid)
        .When(x => x.Type == ReceiptItemType.StornoReceipt ||
                   x.Type == ReceiptItemType.DiscountReceipt);

      this.RuleFor(m => m.VatRate)
        .Cascade(CascadeMode.StopOnFirstFailure)
        .Must(VatRate.IsValid)
        .Must(m => (VatRate)m == WellaLio.Core.Data.VatRate.Free ||
                   (VatRate)m == WellaLio.Core.Data.VatRate.Reduced ||
                   (VatRate)m == WellaLio.Core.Data.VatRate.Basic)
        .WithMessage(ValidationMessages.VatRateMustBeEqualToZeroTenOrTwenty);

      // Special regulation is allowed only at the Free rate; an invalid rate skips this rule and
      // is reported by the VatRate rule.
      this.RuleFor(m => m.SpecialRegulation)
        .Null()
        .When(m => WellaLio.Core.Data.VatRate.IsValid(m.VatRate) &&
                   (WellaLio.Core.Data.VatRate)m.VatRate != WellaLio.Core.Data.VatRate.Free);

      this.RuleFor(m => m.VoucherNumber)
        .Null()
        .When(m => m.Type != ReceiptItemType.VoucherItem);

      // Voucher items need a non-empty, valid number; all other types must leave it null.
      this.RuleFor(m => m.VoucherNumber)
        .Cascade(CascadeMode.StopOnFirstFailure)
        .NotEmpty()
        .Must(VoucherNumber.IsValid)
        .When(m => m.Type == ReceiptItemType.VoucherItem);

      // Seller is optional and validated only when present.
      this.RuleFor(m => m.Seller)
        .SetValidator(SellerDTOValidator.Instance)
        .When(m => m.Seller != null);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// A positive type with a unit price of -2.50 fails, and so does a negative type with +2.50.
    /// </summary>
    private bool HaveCorrectSignForGivenItemType(
      ReceiptItemType type, UnitPriceAmount unitPrice)
    {
      if (type.IsPositiveItemType() && unitPrice.IsNegative)
        return false;

      if (type.IsNegativeItemType() && unitPrice.IsPositive)
        return false;

      return true;
    }

    /// <summary>
    /// Example: unit price 2.50 times quantity 3 gives 7.50, so a price of 7.50 passes and 7.49
    /// fails.
    /// </summary>
    private bool BeEqualToMultiplicationOfUnitPriceAndQuantity(
      ReceiptItemDTO receiptItem, decimal price)
    {
      var unitPrice = new UnitPriceAmount(receiptItem.UnitPrice);
      var quantity = new Quantity(receiptItem.Quantity.Amount);

      var expected = unitPrice * quantity;

      return expected == (Amount)price;
    }

    #endregion
  }
}
