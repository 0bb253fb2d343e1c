/*
 * Exports a set of stocks as one storage-cards document, with each stock added as a child node of
 * the root in the order given.
 */
using CyroRex.KrosOmegaClient.Models.Documents;
using System;

namespace CyroRex.KrosOmegaClient.Models
{
    public class StockItemsExportContext : ExportContext
    {
        private readonly Stock[] stocks;

        /// <summary>
        /// Calling with no arguments gives an empty array and a document with no children; only a
        /// null array is rejected.
        /// </summary>
        public StockItemsExportContext(params Stock[] stocks)
        {
            if (stocks == null) throw new ArgumentNullException(nameof(stocks));

            this.stocks = stocks;
        }

        public Stock[] Stocks => stocks;

        internal override IDocument AsDocument()
        {
            var doc = new Document(DocumentNodeType.StorageCards);

            // Each stock node gets the root's level plus one as its limit, so a root at level 0
            // passes 1.
            var maxLevel = (byte)(doc.Level + 1);

            foreach (var stock in Stocks) {
                var node = stock.AsDocumentNode(maxLevel);
                doc.AddChild(node);
            }

            return doc;
        }
    }
}
