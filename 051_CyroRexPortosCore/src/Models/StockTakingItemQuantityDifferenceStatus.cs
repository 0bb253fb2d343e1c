/*
 * Outcome of a stock-taking quantity comparison; Unknown is the default 0, distinct from None.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum StockTakingItemQuantityDifferenceStatus
    {
        Unknown,
        None,
        Shortage,
        Surplus
    }
}
