/*
 * How a stock transfer is paid; Unknown at zero is separate from Other at seven.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum StockTransferPaymentType
    {
        Unknown = 0x00,
        Cash = 0x01,
        BankTransfer = 0x02,
        POSTerminal = 0x03,
        MoneyOrder = 0x04,
        CashOnDelivery = 0x05,
        Coupon = 0x06,
        Other = 0x07
    }
}
