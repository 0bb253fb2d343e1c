/*
 * Storage contract that accepts SaleExportRow items in bulk through one AddRange call.
 */
namespace CyroRex.Portos.Link.Modules.Sale.Services.DBF;

internal interface ISaleExportRepository
{
    void AddRange(IEnumerable<SaleExportRow> items);
}
