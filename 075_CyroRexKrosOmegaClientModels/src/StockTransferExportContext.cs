/*
 * Packages stock transfers, optionally with company details, for export as a document tree.
 * AsDocument creates a StockTransfers root, fills its header arguments from CompanyInfo when it is
 * present, and attaches one node per transfer at the level just below the root.
 */
using System;
using System.Data.Linq;
using CyroRex.KrosOmegaClient.Models.Documents;

namespace CyroRex.KrosOmegaClient.Models
{
    public class StockTransferExportContext : ExportContext
    {
        private readonly StockTransferCompanyInfo companyInfo;
        private readonly StockTransfer[] stockTransfers;

        public StockTransferExportContext(params StockTransfer[] stockTransfers)
            : this(null, stockTransfers)
        {
        }

        public StockTransferExportContext(StockTransferCompanyInfo companyInfo, params StockTransfer[] stockTransfers)
        {
            // A null array is rejected, but an empty one is allowed and yields a root with no
            // children; the array is kept as passed, not copied.
            if (stockTransfers == null)
                throw new ArgumentNullException("stockTransfers");

            this.stockTransfers = stockTransfers;
            this.companyInfo = companyInfo;
        }

        public StockTransfer[] StockTransfers
        {
            get { return this.stockTransfers; }
        }

        public StockTransferCompanyInfo CompanyInfo
        {
            get { return this.companyInfo; }
        }

        internal override IDocument AsDocument()
        {
            // With company info, the header is the literal "Z00" followed by name, CRN, street,
            // zip code and city in that order; without it, the root gets an empty argument list.
            object[] args = 
            this.CompanyInfo == null ? new object[] { } : 
                new object[] { 
                    "Z00", 
                    this.CompanyInfo.Name,
                    this.CompanyInfo.CRN, 
                    this.CompanyInfo.Street, 
                    this.CompanyInfo.ZipCode, 
                    this.CompanyInfo.City };
            Document doc = new Document(DocumentNodeType.StockTransfers, args);
            byte childLevel = (byte)(doc.Level + 1);
            // Nodes are appended in array order.
            foreach (StockTransfer stockTransfer in this.StockTransfers)
            {
                IDocumentNode stockTransferNode = stockTransfer.AsDocumentNode(childLevel);
                doc.AddChild(stockTransferNode);
            }

            return doc;
        }
    }
}
