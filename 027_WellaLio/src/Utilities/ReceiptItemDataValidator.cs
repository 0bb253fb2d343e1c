/*
 * Validates a receipt item with FluentValidation rules registered once in the constructor. The
 * rules check the name, the unit-price sign and price arithmetic, whether the item type requires
 * or forbids a reference receipt id, VAT-rate and special-regulation limits, and the voucher
 * number. Two private helpers provide the cross-field price checks.
 */
using FluentValidation;
using WellaLio;
using WellaLio.Resources;
using WellaLio.Validation;
using WellaLio.Core.Data;

namespace Utilities;

internal sealed class ReceiptItemDataValidator : FluentValidator<ReceiptItemData>
{
    public static readonly ReceiptItemDataValidator Instance = new();
    public ReceiptItemDataValidator()
    {
        RuleFor(receiptItem => receiptItem.Name).NotNull();

        // The allowed sign depends on the item type, so this rule reads the whole item and not
        // just the unit price.
        RuleFor(receiptItem => receiptItem.UnitPrice)
            .Must((receiptItem, unitPrice) => IsUnitPriceSignValidForItemType_(receiptItem, unitPrice))
            .WithMessage(ValidationMessages.IncorrectUnitPriceSignForGivenItemType);
        RuleFor(receiptItem => receiptItem.Price)
            .Must((receiptItem, price) => IsPriceMultiplicationValid_(receiptItem, price))
            .WithMessage(ValidationMessages.PriceMustBeEqualToMultiplicationOfUnitPriceAndQuantity);

        // Returned and Correction items must carry a reference receipt id, and the types listed
        // here must not; any other type is left unchecked.
        RuleFor(receiptItem => receiptItem.ReferenceReceiptId).Null().When(receiptItem => receiptItem.Type is
            ReceiptItemType.Positive or ReceiptItemType.ReturnedContainer or ReceiptItemType.Discount or ReceiptItemType.Advance or ReceiptItemType.Voucher);
        RuleFor(receiptItem => receiptItem.ReferenceReceiptId).NotNull().When(receiptItem => receiptItem.Type is
            ReceiptItemType.Returned or ReceiptItemType.Correction);
        RuleFor(receiptItem => receiptItem.VatRate).Must(vatRate => vatRate == VatRate.None).When(receiptItem => receiptItem.Type is
            ReceiptItemType.ReturnedContainer).WithMessage(ValidationMessages.ReturnedContainerMustBeNonTaxable);
        // Applies to every type whose extension disallows a non-taxable rate.
        RuleFor(receiptItem => receiptItem.VatRate).Must(vatRate => vatRate != VatRate.None).When(receiptItem => !receiptItem.Type.IsNonTaxableVatRateAllowed()).WithMessage(ValidationMessages.NonTaxableItemMustBeOfPositiveDiscountReturnedContainerOrCorrectionType);
        // Any rate other than Zero or None requires SpecialRegulation to be null.
        RuleFor(receiptItem => receiptItem.SpecialRegulation).Null().When(receiptItem => receiptItem.VatRate != VatRate.Zero && receiptItem.VatRate != VatRate.None).WithMessage(ValidationMessages.SpecialRegulationIsOnlyAllowedForVatFreeOrNonTaxableItems);
        RuleFor(receiptItem => receiptItem.VoucherNumber).NotNull().When(receiptItem => receiptItem.Type is
            ReceiptItemType.Voucher);
        // Correction is left out of both voucher rules, so it may have a voucher number or not.
        RuleFor(receiptItem => receiptItem.VoucherNumber).Null().When(receiptItem => receiptItem.Type is
            not (ReceiptItemType.Voucher or ReceiptItemType.Correction));
    }

    private bool IsUnitPriceSignValidForItemType_(ReceiptItemData receiptItem, UnitPriceAmount unitPrice)
    {
        // Only a sign that contradicts the type's direction fails.
        if (receiptItem.Type.IsPositiveItemType() && unitPrice.IsNegative)
            return false;
        if (receiptItem.Type.IsNegativeItemType() && unitPrice.IsPositive)
            return false;

        return true;
    }

    private bool IsPriceMultiplicationValid_(ReceiptItemData receiptItem, Amount price)
    {
        // Exact equality: a unit price of 2.50 with quantity 3 needs a price of 7.50.
        return receiptItem.UnitPrice * receiptItem.Quantity == price;
    }
}
