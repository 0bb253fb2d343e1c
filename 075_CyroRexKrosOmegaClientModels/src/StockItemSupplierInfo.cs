/*
 * Supplier entry for a stock item, flattened into a Suppliers document node at the level the
 * caller gives. The array order sets the column order of the exported line.
 */
using CyroRex.KrosOmegaClient.Attributes;
using CyroRex.KrosOmegaClient.Models.Documents;

namespace CyroRex.KrosOmegaClient.Models
{
    public class StockItemSupplierInfo
    {
        public string PartnerCRN { get; set; }

        public int? PartnerCRNOrderNumber { get; set; }

        public long? OrderNumber { get; set; }

        public decimal? CommonPrice { get; set; }

        public int? DeliveryTime { get; set; }

        public string Currency { get; set; }

        public string Note { get; set; }

        internal IDocumentNode AsDocumentNode(byte level)
        {
            // Seven positional fields; nulls export as empty fields, and PartnerCRN, Currency and
            // Note go through Crop with 12, 5 and 100.
            object[] args = {
                this.PartnerCRN?.Crop(12),
                this.PartnerCRNOrderNumber,
                this.OrderNumber,
                this.CommonPrice,
                this.DeliveryTime,
                this.Currency?.Crop(5),
                this.Note?.Crop(100)
            };

            return new DocumentNode(level, DocumentNodeType.Suppliers, args);
        }
    }
}
