/*
 * Flat CSV record for one ticket item. Each record carries the item's own values, its parent
 * ticket's close, customer and total values, and ten fixed payment-type column pairs. CsvHelper
 * writes its public properties as columns, so renaming or adding a property changes the header and
 * layout of the exported file.
 */
using System;

namespace CyroRex.Portos.Link.ExportModules.Sale.Services.CSV
{
    internal sealed class TicketCsvEntry
    {
        /// <summary>
        /// The Item properties come from the ticket item and its PLU; the Ticket properties are
        /// repeated on every row of the same ticket.
        /// </summary>
        public string ItemStockName { get; set; }
        public decimal ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public decimal ItemQuantity { get; set; }
        public string ItemQuantityUnit { get; set; }
        /// <summary>
        /// The net unit and total values are computed with the parent ticket's discount rate, while
        /// the brutto unit price is taken from the item unchanged.
        /// </summary>
        public decimal ItemTotalPriceNettoWithVat { get; set; }
        public decimal ItemUnitPriceNettoWithVat { get; set; }
        public decimal ItemUnitPriceBruttoWithVat { get; set; }
        /// <summary>
        /// These hold the item-level discount amount and rate, separate from the ticket-level
        /// discount columns further down.
        /// </summary>
        public decimal ItemDiscountAmountWithVat { get; set; }
        public decimal ItemDiscountRate { get; set; }
        public string ItemArticleCategoryLabel { get; set; }
        /// <summary>
        /// Stored as the enum's text, unlike PluSalesItem, which keeps the PluType value itself.
        /// </summary>
        public string ItemType { get; set; }
        public decimal ItemVatRate { get; set; }
        /// <summary>
        /// Dates are written in the export culture's format.
        /// </summary>
        public DateTime TicketOpenDate { get; set; }
        public DateTime TicketCloseDate { get; set; }
        /// <summary>
        /// TicketNumber and TicketDailySalesReportNumber come from the ticket's close info.
        /// </summary>
        public uint TicketNumber { get; set; }
        public string TicketFiscalName { get; set; }
        public string TicketFiscalMemorySerialNumber { get; set; }
        public uint TicketDailySalesReportNumber { get; set; }
        /// <summary>
        /// All customer and address fields stay null when the ticket has no customer, no address or
        /// no contact.
        /// </summary>
        public string TicketCustomerCardId { get; set; }
        public string TicketCustomerName { get; set; }
        public string TicketCustomerAddressStreet { get; set; }
        public string TicketCustomerAddressCity { get; set; }
        public string TicketCustomerAddressZipCode { get; set; }
        public string TicketCustomerAddressCountry { get; set; }
        public string TicketCustomerContactEmail { get; set; }
        public string TicketCustomerContactPhone { get; set; }
        public string TicketCustomerContactMobile { get; set; }
        public string TicketCustomerContactFax { get; set; }
        public string TicketCustomerCrn { get; set; }
        public string TicketCustomerTaxId { get; set; }
        public string TicketCustomerVatId { get; set; }
        public decimal TicketTotalAmountBruttoWithVat { get; set; }
        public decimal TicketDiscountAmountWithVat { get; set; }
        public decimal TicketTotalAmountNettoWithVat { get; set; }
        /// <summary>
        /// The rounded net total and the rounding amount sit next to the unrounded net total, so
        /// all three can be compared on one row.
        /// </summary>
        public decimal TicketTotalAmountNettoWithVatRounded { get; set; }
        public decimal TicketRoundingAmount { get; set; }
        public string TicketName { get; set; }
        public string TicketPurchaseType { get; set; }
        public string TicketEmployeeName { get; set; }
        public string TicketOriginDeviceName { get; set; }
        /// <summary>
        /// TicketDeviceName is the device that closed the ticket, while TicketOriginDeviceName
        /// comes from the ticket itself.
        /// </summary>
        public string TicketDeviceName { get; set; }
        public string TicketLocationZoneName { get; set; }
        public string TicketLocationTableName { get; set; }
        /// <summary>
        /// The payment slots are filled only on the first row of each ticket. Summing payment
        /// columns over the file therefore counts each ticket once. The other rows keep null names
        /// and zero amounts.
        /// </summary>
        public string PaymentType1Name { get; set; }
        public decimal PaymentType1Amount { get; set; }
        public string PaymentType2Name { get; set; }
        public decimal PaymentType2Amount { get; set; }
        public string PaymentType3Name { get; set; }
        public decimal PaymentType3Amount { get; set; }
        public string PaymentType4Name { get; set; }
        public decimal PaymentType4Amount { get; set; }
        public string PaymentType5Name { get; set; }
        public decimal PaymentType5Amount { get; set; }
        public string PaymentType6Name { get; set; }
        public decimal PaymentType6Amount { get; set; }
        public string PaymentType7Name { get; set; }
        public decimal PaymentType7Amount { get; set; }
        public string PaymentType8Name { get; set; }
        public decimal PaymentType8Amount { get; set; }
        public string PaymentType9Name { get; set; }
        public decimal PaymentType9Amount { get; set; }
        public string PaymentType10Name { get; set; }
        public decimal PaymentType10Amount { get; set; }

        /// <summary>
        /// Maps a payment type number onto its fixed column pair; number 3 fills PaymentType3Name
        /// and PaymentType3Amount. Calling it again with the same number overwrites the earlier
        /// values.
        /// </summary>
        public void SetPaymentTypeInfo(int paymentTypeNumber, string name, decimal amount)
        {
            switch (paymentTypeNumber)
            {
                case 1:
                    PaymentType1Name = name;
                    PaymentType1Amount = amount;
                    break;
                case 2:
                    PaymentType2Name = name;
                    PaymentType2Amount = amount;
                    break;
                case 3:
                    PaymentType3Name = name;
                    PaymentType3Amount = amount;
                    break;
                case 4:
                    PaymentType4Name = name;
                    PaymentType4Amount = amount;
                    break;
                case 5:
                    PaymentType5Name = name;
                    PaymentType5Amount = amount;
                    break;
                case 6:
                    PaymentType6Name = name;
                    PaymentType6Amount = amount;
                    break;
                case 7:
                    PaymentType7Name = name;
                    PaymentType7Amount = amount;
                    break;
                case 8:
                    PaymentType8Name = name;
                    PaymentType8Amount = amount;
                    break;
                case 9:
                    PaymentType9Name = name;
                    PaymentType9Amount = amount;
                    break;
                case 10:
                    PaymentType10Name = name;
                    PaymentType10Amount = amount;
                    break;
                // Any number outside 1 to 10 throws. Because entries are materialized before the
                // file is opened, this aborts the whole ticket export without writing a file.
                default:
                    throw new NotImplementedException("Payment type between 1 and 10 expected.");
            }
        }
    }
}
