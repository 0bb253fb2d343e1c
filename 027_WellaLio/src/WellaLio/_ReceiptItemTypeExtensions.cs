/*
 * Classifies receipt item types by fixed membership lists for sign and VAT rules. Correction
 * counts as neither positive nor negative. Returned, Advance and Voucher items may not use the
 * non-taxable VAT rate.
 */
using WellaLio.Core.Data;
namespace WellaLio
{
    public static class ReceiptItemTypeExtensions
    {
        public static bool IsPositiveItemType(this ReceiptItemType self)
        {
            return self == ReceiptItemType.Positive;
        }

        public static bool IsNegativeItemType(this ReceiptItemType self)
        {
            return self == ReceiptItemType.ReturnedContainer
                || self == ReceiptItemType.Returned
                || self == ReceiptItemType.Discount
                || self == ReceiptItemType.Advance
                || self == ReceiptItemType.Voucher;
        }
        public static bool IsNonTaxableVatRateAllowed(this ReceiptItemType self)
        {
            return self == ReceiptItemType.ReturnedContainer
                || self == ReceiptItemType.Positive
                || self == ReceiptItemType.Correction
                || self == ReceiptItemType.Discount;
        }
    }
}
