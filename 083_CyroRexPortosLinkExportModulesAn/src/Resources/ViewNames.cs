/*
 * Holds the navigation name shared by the menu item and the view registration.
 */
namespace CyroRex.Portos.Link.ExportModules.AnalyticalStats.Resources
{
    internal class ViewNames
    {
        public const string AnalyticalStatsViewModel = "AnalyticalStatsViewModel";
    }
}
