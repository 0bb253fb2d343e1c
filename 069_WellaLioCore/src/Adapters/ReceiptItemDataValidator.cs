/*
 * Declares the FluentValidation rules for a single receipt item: a name must be present, the unit
 * price sign must fit the item type, and the price must be consistent. Reference receipt and
 * voucher number must be present or absent depending on the item type, only three VAT rates are
 * allowed, and a special regulation is allowed only at the free rate. Rules are registered once in
 * the constructor, and the static Instance lets callers share them.
 */
using FluentValidation;
using WellaLio.Core.Data;
using WellaLio.Validation;
using WellaLio.Core.Extensions;
using WellaLio.Core.Resources;
using WellaLio;

namespace Adapters
{
    internal sealed class ReceiptItemDataValidator : FluentValidator<ReceiptItemData>
    {
        public static readonly ReceiptItemDataValidator Instance = new ReceiptItemDataValidator();

        public ReceiptItemDataValidator()
        {
            RuleFor(receiptItem => receiptItem.Name).NotNull();
            RuleFor(receiptItem => receiptItem.UnitPrice).Must((receiptItem, val) => IncorrectUnitPriceSignForGivenItemType(receiptItem, val))
                .WithMessage(ValidationMessages.IncorrectUnitPriceSignForGivenItemType);

            // Price must equal UnitPrice * Quantity under the Amount equality operator, with no
            // rounding tolerance added here.
            RuleFor(receiptItem => receiptItem.Price).Must((receiptItem, val) => PriceMustBeEqualToMultiplicationOfUnitPriceAndQuantity(receiptItem, val))
                .WithMessage(ValidationMessages.PriceMustBeEqualToMultiplicationOfUnitPriceAndQuantity);

            // Reference receipt must be absent for these five types and present for Returned and
            // Correction; any other type is left unchecked by these two rules.
            RuleFor(receiptItem => receiptItem.ReferenceReceiptId).Null()
                .When(receiptItem => receiptItem.Type == ReceiptItemType.Positive
                    || receiptItem.Type == ReceiptItemType.ReturnedContainer
                    || receiptItem.Type == ReceiptItemType.Discount
                    || receiptItem.Type == ReceiptItemType.Advance
                    || receiptItem.Type == ReceiptItemType.Voucher);

            RuleFor(receiptItem => receiptItem.ReferenceReceiptId).NotNull()
                .When(receiptItem => receiptItem.Type == ReceiptItemType.Returned
                    || receiptItem.Type == ReceiptItemType.Correction);

            // Any VatRate value other than Free, Reduced or Basic fails, including undefined
            // values cast into the enum.
            RuleFor(receiptItem => receiptItem.VatRate)
                .Must(vatRate => vatRate == VatRate.Free || vatRate == VatRate.Reduced || vatRate == VatRate.Basic)
                .WithMessage(ValidationMessages.VatRateMustBeEqualToZeroTenOrTwenty);

            RuleFor(receiptItem => receiptItem.SpecialRegulation).Null()
                .When(receiptItem => receiptItem.VatRate != VatRate.Free);

            RuleFor(receiptItem => receiptItem.VoucherNumber).NotNull()
                .When(receiptItem => receiptItem.Type == ReceiptItemType.Voucher);

            // Correction is excluded from both voucher rules, so a correction item may carry a
            // voucher number or not.
            RuleFor(receiptItem => receiptItem.VoucherNumber).Null()
                .When(receiptItem => receiptItem.Type != ReceiptItemType.Voucher && receiptItem.Type != ReceiptItemType.Correction);
        }

        private bool PriceMustBeEqualToMultiplicationOfUnitPriceAndQuantity(ReceiptItemData receiptItem, Amount val)
        {
            return (receiptItem.UnitPrice * receiptItem.Quantity) == val;
        }

        /// <summary>
        /// Returns false when the type counts as positive but the unit price is negative, or as
        /// negative but the unit price is positive; every other combination passes.
        /// </summary>
        private bool IncorrectUnitPriceSignForGivenItemType(ReceiptItemData receiptItem, UnitPriceAmount val)
        {
            if (receiptItem.Type.IsPositiveItemType() && val.IsNegative)
            {
                return false;
            }

            if (receiptItem.Type.IsNegativeItemType() && val.IsPositive)
            {
                return false;
            }

            return true;
        }
    }
}
