/*
 * Payment method on a stock transfer; Unknown is 0, the default for an unset value.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum StockTransferPaymentType
    {
        Unknown,
        Cash,
        BankTransfer,
        POSTerminal,
        MoneyOrder,
        CashOnDelivery,
        Coupon,
        Other
    }
}
