/*
 * Holds one party's identification, tax registration, contact, addresses and bank account;
 * StockTransfer uses it both for its own company and for the partner.
 */
namespace CyroRex.mPOS.Core.Models
{
    public sealed class StockTransferCompanyInfo
    {
        public string Name { get; set; }

        public string CRN { get; set; }

        public string VatId { get; set; }

        public string TaxId { get; set; }

        public bool IsTaxPayer { get; set; }

        public string Register { get; set; }

        public Contact Contact { get; set; }

        public Address Address { get; set; }

        public Address ShippingAddress { get; set; }

        public BankAccount BankAccount { get; set; }
    }
}
