/*
 * Plain holder for a company's name, CRN and address; it has no export method of its own.
 */
using CyroRex.KrosOmegaClient.Attributes;
using CyroRex.KrosOmegaClient.Models.Documents;

namespace CyroRex.KrosOmegaClient.Models
{
    public class StockTransferCompanyInfo
    {
        public string Name { get; set; }

        public string CRN { get; set; }

        public string Street { get; set; }

        public string ZipCode { get; set; }

        public string City { get; set; }
    }
}
