/*
 * Receipt types, numbered from 0 for CashRegister through 6 for Withdraw.
 */
namespace WellaLio.Core.Data
{
    public enum ReceiptType
    {
        CashRegister = 0,

        Invalid = 1,

        Paragon = 2,

        Invoice = 3,

        InvoiceParagon = 4,

        Deposit = 5,

        Withdraw = 6
    }
}
