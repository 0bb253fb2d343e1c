/*
 * Keeps the customer export view's name as one shared string constant.
 */
namespace CyroRex.Portos.Link.ExportModules.Customers.Resources
{
    class ViewNames
    {
        public const string CustomerExportView = "CustomerExportView";

    }
}
