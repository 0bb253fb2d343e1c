/*
 * Holds one derived unit of measurement of a stock item and turns it into a
 * DerivedMeasurementUnits document node.
 */
using CyroRex.KrosOmegaClient.Models.Documents;

namespace CyroRex.KrosOmegaClient.Models
{
    public class StockItemDerivedUnitOfMeasurement
    {
        public long? ID { get; set; }

        public string Title { get; set; }

        public decimal? Quantity { get; set; }

        public short? IsDefault { get; set; }

        internal IDocumentNode AsDocumentNode(byte level)
        {
            // The array order is the order the node receives its values, and Title goes through
            // Crop(5).
            object[] data = {ID, Title?.Crop(5), Quantity, IsDefault};
            return new DocumentNode(level, DocumentNodeType.DerivedMeasurementUnits, data);
        }
    }
}
