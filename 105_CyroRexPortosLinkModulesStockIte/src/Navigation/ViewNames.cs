/*
 * Navigation key for the stats view, the string "StockItemStatsView".
 */
namespace CyroRex.Portos.Link.Modules.StockItemStats.Navigation;

internal static class ViewNames
{
	public const string StockItemStatsView = nameof(StockItemStatsView);
}
