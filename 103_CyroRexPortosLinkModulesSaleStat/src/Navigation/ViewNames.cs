/*
 * Navigation key for the statistics view, equal to its own name.
 */
namespace CyroRex.Portos.Link.Modules.SaleStats.Navigation;

internal static class ViewNames
{
    public const string SaleStatsView = nameof(SaleStatsView);
}
