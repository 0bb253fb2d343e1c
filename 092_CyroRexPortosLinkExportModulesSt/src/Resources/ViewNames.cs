/*
 * Holds the view name key for the stock item stats export.
 */
namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Resources
{
    internal static class ViewNames
    {
        public const string StockItemStatsExportView = "StockItemStatsExportView";
    }
}
