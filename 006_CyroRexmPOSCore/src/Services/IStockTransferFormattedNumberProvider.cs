/*
 * Declares one operation that turns a format string and a stock-transfer context into one
 * formatted number.
 */
namespace CyroRex.mPOS.Core.Services {
    public interface IStockTransferFormattedNumberProvider {
        string CreateFormattedNumber(string format, StockTransferFormattedNumberProviderContext context);
    }
}
