/*
 * The outcome of a stock-taking item's quantity difference: none, shortage or surplus; zero means
 * unknown.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum StockTakingItemQuantityDifferenceStatus
    {
        Unknown = 0x00,
        None = 0x01,
        Shortage = 0x02,
        Surplus = 0x03
    }
}
