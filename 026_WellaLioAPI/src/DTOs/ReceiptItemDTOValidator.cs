/*
 * Checks a receipt item DTO with FluentValidation, one rule chain per property, where many rules
 * depend on the item type or on other properties of the same item. Chains marked Cascade Stop end
 * at their first failure, so later checks that cast or construct value types (UnitPriceAmount,
 * Quantity, Amount) only see values that already passed the matching IsValid. The two private
 * helpers are called from Must checks and compare the unit price's sign against the item type, and
 * the total price against unit price times quantity.
 */
using System.Globalization;
using FluentValidation;
using WellaLio.Resources;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class ReceiptItemDTOValidator : FluentValidator<ReceiptItemDTO>
{
    public static readonly ReceiptItemDTOValidator Instance = new();

    public ReceiptItemDTOValidator()
    {
        RuleFor(m => m.Name)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .Must(ReceiptItemName.IsValid)
            .WithMessage(ValidationMessages.InvalidReceiptItemName);

        // The cast to UnitPriceAmount in the second Must depends on Cascade Stop, which runs it
        // only after UnitPriceAmount.IsValid has accepted the value.
        RuleFor(m => m.UnitPrice)
            .Cascade(CascadeMode.Stop)
            .Must(UnitPriceAmount.IsValid)
            .Must((model, amount) => HaveCorrectSignForGivenItemType(model.Type, (UnitPriceAmount)amount))
            .WithMessage(ValidationMessages.IncorrectUnitPriceSignForGivenItemType);

        RuleFor(m => m.Quantity)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .SetValidator(QuantityDTOValidator.Instance);

        // The second Must fails the price when the quantity is missing or invalid or the unit
        // price is invalid. The third Must runs only after that, so its helper can build
        // UnitPriceAmount and Quantity without meeting bad input.
        RuleFor(m => m.Price)
            .Cascade(CascadeMode.Stop)
            .Must(Amount.IsValid)
            .Must((model, amount) => model.Quantity != null
                                     && Quantity.IsAmountValid(model.Quantity.Amount)
                                     && UnitPriceAmount.IsValid(model.UnitPrice))
            .Must((model, price) => BeEqualToMultiplicationOfUnitPriceAndQuantity(model, price))
            .WithMessage(ValidationMessages.PriceMustBeEqualToMultiplicationOfUnitPriceAndQuantity);

        // For these item types there is no earlier receipt to point to, so a reference id must be
        // absent.
        RuleFor(model => model.ReferenceReceiptId)
            .Null()
            .When(model => model.Type is ReceiptItemType.Positive
                                     or ReceiptItemType.ReturnedContainer
                                     or ReceiptItemType.Discount
                                     or ReceiptItemType.Advance
                                     or ReceiptItemType.Voucher);

        // Correction and Returned items must point back to an earlier receipt, so the id must be
        // present and well formed.
        RuleFor(model => model.ReferenceReceiptId)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .Must(ReferenceReceiptId.IsValid)
            .When(x => x.Type is ReceiptItemType.Correction or ReceiptItemType.Returned)
            .WithMessage(ValidationMessages.InvalidReferenceReceiptIdFormat);

        RuleFor(model => model.VatRate)
            .Must(VatRate.IsValid)
            .WithMessage(string.Format(CultureInfo.CurrentCulture, ValidationMessages.InvalidVatRateRangeFormat, 0m, 100m));

        RuleFor(model => model.VatRate)
            .Null()
            .When(model => model.Type is ReceiptItemType.ReturnedContainer)
            .WithMessage(ValidationMessages.ReturnedContainerMustBeNonTaxable);

        // Item types that do not allow a non-taxable line must carry a VAT rate.
        RuleFor(model => model.VatRate)
            .NotNull()
            .When(model => ReceiptItemTypeExtensions.IsNonTaxableVatRateAllowed(model.Type) is false)
            .WithMessage(ValidationMessages.NonTaxableItemMustBeOfPositiveDiscountReturnedContainerOrCorrectionType);

        // The rule applies only when the rate is valid, present and not zero; a rate of 20, for
        // example, forbids a special regulation. An invalid rate skips this rule, because the
        // VatRate rule above already reports it.
        RuleFor(model => model.SpecialRegulation)
            .Null()
            .When(model => VatRate.IsValid(model.VatRate) && model.VatRate.HasValue && (VatRate)model.VatRate! != VatRate.Zero)
            .WithMessage(ValidationMessages.SpecialRegulationIsOnlyAllowedForVatFreeOrNonTaxableItems);

        // Outside voucher items, VoucherNumber must be null; voucher items instead need a
        // non-empty number in a valid format.
        When(model => model.Type != ReceiptItemType.Voucher,
                () =>
                {
                    RuleFor(model => model.VoucherNumber).Null();
                }
            );

        When(model => model.Type == ReceiptItemType.Voucher,
                () =>
                {
                    RuleFor(model => model.VoucherNumber)
                        .Cascade(CascadeMode.Stop)
                        .NotEmpty()
                        .Must(VoucherNumber.IsValid)
                        .WithMessage(ValidationMessages.InvalidVoucherFormat);
                }
            );

        // Seller is optional, so its nested validator runs only when one is supplied.
        When(model => model.Seller != null,
            () =>
            {
                RuleFor(m => m.Seller)
                    .SetValidator(SellerDTOValidator.Instance);
            }
        );
    }

    /// <summary>
    /// Returns false only when the sign contradicts the type, for example a positive-type item with
    /// a negative unit price. Types that are neither positive nor negative accept either sign.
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

    /// <summary>
    /// Reached only after the guard Must has passed. For example, a unit price of 2.50 and a
    /// quantity of 3 require a price of 7.50, and the comparison is made between Amount values.
    /// </summary>
    private static bool BeEqualToMultiplicationOfUnitPriceAndQuantity(ReceiptItemDTO receiptItem, decimal price)
    {
        UnitPriceAmount unitPriceAmount = new(receiptItem.UnitPrice);
        Quantity quantity = new(receiptItem.Quantity.Amount);

        return unitPriceAmount * quantity == (Amount)price;
    }
}
