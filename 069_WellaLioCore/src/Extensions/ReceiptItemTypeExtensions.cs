/*
 * Classifies receipt item types by sign: only `Positive` counts as positive, while five types
 * count as negative. Any other type is neither positive nor negative.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Core.Extensions
{
    public static class ReceiptItemTypeExtensions
    {
        public static Boolean IsPositiveItemType(this ReceiptItemType self) => self == ReceiptItemType.Positive;

        public static Boolean IsNegativeItemType(this ReceiptItemType self) => self == ReceiptItemType.ReturnedContainer
            || self == ReceiptItemType.Returned
            || self == ReceiptItemType.Discount
            || self == ReceiptItemType.Advance
            || self == ReceiptItemType.Voucher;
    }
}
