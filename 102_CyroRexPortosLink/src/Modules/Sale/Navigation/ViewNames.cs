/*
 * Holds view names; nameof makes SaleExportView's value the text of its own identifier.
 */
namespace CyroRex.Portos.Link.Modules.Sale.Navigation;

internal static class ViewNames
{
    public const string SaleExportView = nameof(SaleExportView);
}
