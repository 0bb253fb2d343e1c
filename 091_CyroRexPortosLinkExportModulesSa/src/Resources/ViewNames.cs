/*
 * Holds the name string under which the sale-stats export view is identified.
 */
namespace CyroRex.Portos.Link.ExportModules.SaleStats.Resources
{
    static class ViewNames
    {
        public const string SaleStatsExportView = "SaleStatsExportView";
    }
}
