
/*
 * Pairs CanInterpolate, a test on a token, with Interpolate, which yields that token's string for
 * a given stock-transfer number context.
 */
namespace CyroRex.mPOS.Core.Services {
    public interface IInterpolationProvider {
        bool CanInterpolate(string token, StockTransferFormattedNumberProviderContext context);
        string Interpolate(string token, StockTransferFormattedNumberProviderContext context);
    }

}
