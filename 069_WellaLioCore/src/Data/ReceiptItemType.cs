/*
 * Kinds of receipt item, numbered from 0 for Positive through 6 for Voucher.
 */
namespace WellaLio.Core.Data
{
    public enum ReceiptItemType
    {
        Positive = 0,

        ReturnedContainer = 1,

        Returned = 2,

        Correction = 3,

        Discount = 4,

        Advance = 5,

        Voucher = 6
    }
}
