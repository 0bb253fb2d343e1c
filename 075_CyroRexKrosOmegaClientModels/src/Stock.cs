using System.Collections.Generic;
using CyroRex.KrosOmegaClient.Models.Documents;

namespace CyroRex.KrosOmegaClient.Models
{
    /// <summary>
    /// Represents a stock (sklad) with its stock items.
    /// </summary>
    public class Stock
    {
        private readonly List<StockItem> items = new List<StockItem>();

        public string Name { get; set; }

        public string Code { get; set; }

        public string Street { get; set; }

        public string PostalCode { get; set; }

        public string City { get; set; }

        public StockPricingScheme? PricingScheme { get; set; }

        public string MeasurementUnit { get; set; }

        public string SyntheticAccount { get; set; }

        public string AnalyticalAccount { get; set; }

        public string SyntheticInvoicingAccount { get; set; }

        public string AnalyticalInvoicingAccount { get; set; }

        public string Note { get; set; }

        public VATRate? VATRate { get; set; }

        public decimal? ImportSurchage { get; set; }

        public decimal? Toll { get; set; }

        /// <summary>
        /// Returns the live list, not a copy. Items added through it become child rows of the
        /// exported node.
        /// </summary>
        public List<StockItem> Items => this.items;

        /// <summary>
        /// The stock row, with one child row per stock item one level below it.
        /// </summary>
        internal IDocumentNode AsDocumentNode(byte level)
        {
            // The name is cut to 50 characters and the code to 5. A null name or code stays null
            // instead of being cropped.
            var node = new DocumentNode(level, Name?.Crop(50), Code?.Crop(5));

            // Children sit one level deeper. The result is cast to byte, so a level of 255 gives 0
            // unless checked arithmetic is on.
            var childLevel = (byte)(level + 1);
            foreach (var item in this.items)
            {
                node.AddChild(item.AsDocumentNode(childLevel));
            }

            return node;
        }
    }
}
