using System;
using System.Collections.Generic;
using CyroRex.KrosOmegaClient.Models.Documents;

namespace CyroRex.KrosOmegaClient.Models
{
    /// <summary>
    /// Represents a stock transfer document (príjemka, výdajka, prevodka) with its items.
    /// </summary>
    public class StockTransfer
    {
        private readonly List<StockTransferItem> items = new List<StockTransferItem>();

        public string StoreName { get; set; }
        public string StockName { get; set; }
        public string DocumentNumber { get; set; }
        public StockTransferType Type { get; set; }
        public StockTransferSubType SubType { get; set; }
        public string PartnerCompanyName { get; set; }
        public string PartnerCRN { get; set; }
        public DateTime DateOfIssue { get; set; }
        public string TallyCode { get; set; }
        public string SequenceCode { get; set; }
        public string PartnerInternalNumber { get; set; }
        public string PartnerCode { get; set; }
        public string PartnerCentre { get; set; }
        public string PartnerStore { get; set; }
        public string PartnerStreet { get; set; }
        public string PartnerZipCode { get; set; }
        public string PartnerCity { get; set; }
        public string DeliveryNoteNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public string SignedBy { get; set; }
        public string Currency { get; set; }
        public decimal? IncidentalCostsQuantity { get; set; }
        public decimal? IncidentalCostsExchangeRate { get; set; }
        public decimal? IncidentalCostsTotal { get; set; }
        public decimal? IncidentalCostsInDomesticCurrency { get; set; }
        public decimal? IncidentalCostsInForeignCurrency { get; set; }
        public decimal? QuantityOfUnit { get; set; }
        public decimal? ExchangeRate { get; set; }
        public string TimeOfIssue { get; set; }
        public bool DoExportToOrderSystem { get; set; }
        public string Unused { get; set; }
        public bool DoAccountRecyclingFund { get; set; }
        public short? PartnerCRNNumber { get; set; }
        public StockTransferAccountingType? AccountingType { get; set; }
        public short? Rounding { get; set; }
        public bool DoUseCashRegisterVATCalculationMethod { get; set; }
        public bool DoUseOldMethodOfVATCalculation { get; set; }
        public DateTime? InvoiceDateOfIssue { get; set; }
        public decimal? TotalAmountWithoutVat { get; set; }
        public decimal? TotalAmountWithVat { get; set; }

        /// <summary>
        /// Returns the live list. Items added through it are exported as child rows.
        /// </summary>
        public List<StockTransferItem> Items => this.items;

        /// <summary>
        /// The transfer row, with one child row per item one level below it.
        /// </summary>
        internal IDocumentNode AsDocumentNode(byte level)
        {
            // The argument order is the column order of the exported row, so reordering shifts
            // columns. Only these fields are cropped: StoreName and PartnerCompanyName to 50,
            // DocumentNumber to 20, PartnerCRN to 12, TallyCode and SequenceCode to 5. Other
            // strings are passed at full length. Unset nullable values, including AccountingType
            // and InvoiceDateOfIssue, are passed as null rather than converted. Booleans, Type,
            // SubType and DateOfIssue always go through ToExportString. StockName,
            // TotalAmountWithoutVat and TotalAmountWithVat are not part of the row.
            var node = new DocumentNode(level, StoreName?.Crop(50), DocumentNumber?.Crop(20), Type.ToExportString(), SubType.ToExportString(), PartnerCompanyName?.Crop(50),
                PartnerCRN?.Crop(12), DateOfIssue.ToExportString(), TallyCode?.Crop(5), SequenceCode?.Crop(5), PartnerInternalNumber, PartnerCode, PartnerCentre,
                PartnerStore, PartnerStreet, PartnerZipCode, PartnerCity, DeliveryNoteNumber, InvoiceNumber, SignedBy, Currency,
                IncidentalCostsQuantity, IncidentalCostsExchangeRate, IncidentalCostsTotal, IncidentalCostsInDomesticCurrency,
                IncidentalCostsInForeignCurrency, QuantityOfUnit, ExchangeRate, TimeOfIssue, DoExportToOrderSystem.ToExportString(), Unused,
                DoAccountRecyclingFund.ToExportString(), PartnerCRNNumber, AccountingType?.ToExportString(), Rounding, DoUseCashRegisterVATCalculationMethod.ToExportString(),
                DoUseOldMethodOfVATCalculation.ToExportString(), InvoiceDateOfIssue?.ToExportString());

            // Item rows sit one level below the transfer. The byte cast wraps 255 to 0 unless
            // checked arithmetic is on.
            var childLevel = (byte)(level + 1);
            foreach (var item in this.items)
            {
                node.AddChild(item.AsDocumentNode(childLevel));
            }

            return node;
        }
    }
}
