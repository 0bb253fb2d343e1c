/*
 * Holds the sale export view name, whose value equals its identifier.
 */
namespace CyroRex.Portos.Link.ExportModules.Sale.Resources
{
    internal static class ViewNames
    {
        public const string SaleExportView = nameof(SaleExportView);
    }
}
