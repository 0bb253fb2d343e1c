/*
 * Wraps sale export status items, deriving the stock transfers to export and whether any item
 * reports mismatched incomes.
 */
using CyroRex.KrosOmegaClient.Models;
using System.Linq;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Models
{
    public class SaleExportStatus
    {
        private readonly SaleExportStatusItem[] items;

        public SaleExportStatus(SaleExportStatusItem[] items)
        {
            this.items = items;
        }

        public SaleExportStatusItem[] Items => items;

        public StockTransfer[] StockTransfersToExport
        {
            get
            {
                // Concatenates every item's transfers into one array, rebuilt on each read.
                return items.SelectMany(i => i.GetItemsToExport()).ToArray();
            }
        }

        public bool ContainsNonMatchingItem
        {
            get
            {
                // A null value is ignored; only an explicit false counts as a mismatch.
                return items.Any(i => i.AreIncomesMatching.HasValue && !i.AreIncomesMatching.Value);
            }
        }
    }
}
