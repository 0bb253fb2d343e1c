/*
 * Destination for sale export rows, taking them in batches through AddRange.
 */
using CyroRex.Portos.Link.ExportModules.Sale.Models;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.Sale.Repositories
{
    public interface ISaleExportRepository
    {
        void AddRange(IEnumerable<SaleExportRow> items);
    }
}
