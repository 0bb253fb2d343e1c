/*
 * Flat record for one CSV line of the ticket export. Each instance carries one item's fields
 * together with copies of its ticket's header, customer and total fields, plus ten fixed pairs of
 * payment name and amount. The properties are plain settable values, and the payment pairs can
 * also be filled by slot number through SetPaymentTypeInfo.
 */
using System;

namespace CyroRex.Portos.Link.ExportModules.Sale.Services.CSV;

internal sealed class TicketCsvEntry
{
    /// <summary>
    /// Item-level values, taken from a single ticket item.
    /// </summary>
    public string? ItemStockName { get; set; }

    public decimal ItemCode { get; set; }

    public string? ItemName { get; set; }

    public string? ItemDescription { get; set; }

    public decimal ItemQuantity { get; set; }

    public string? ItemQuantityUnit { get; set; }

    public decimal ItemTotalPriceNettoWithVat { get; set; }

    /// <summary>
    /// Unit prices sit beside the line total; nothing here checks that quantity times unit price
    /// matches the total.
    /// </summary>
    public decimal ItemUnitPriceNettoWithVat { get; set; }

    public decimal ItemUnitPriceBruttoWithVat { get; set; }

    public decimal ItemDiscountAmountWithVat { get; set; }

    public decimal ItemDiscountRate { get; set; }

    public string? ItemArticleCategoryLabel { get; set; }

    public string? ItemType { get; set; }

    public decimal ItemVatRate { get; set; }

    /// <summary>
    /// From here on, ticket-level values that are the same for every line of one ticket.
    /// </summary>
    public DateTime TicketOpenDate { get; set; }

    public DateTime TicketCloseDate { get; set; }

    public uint TicketNumber { get; set; }

    public string? TicketFiscalName { get; set; }

    public string? TicketFiscalMemorySerialNumber { get; set; }

    public uint TicketDailySalesReportNumber { get; set; }

    /// <summary>
    /// Customer identity, address, contact and business fields, all nullable strings.
    /// </summary>
    public string? TicketCustomerId { get; set; }

    public string? TicketCustomerCardSerialNumber { get; set; }

    public string? TicketCustomerName { get; set; }

    public string? TicketCustomerAddressStreet { get; set; }

    public string? TicketCustomerAddressCity { get; set; }

    public string? TicketCustomerAddressZipCode { get; set; }

    public string? TicketCustomerAddressCountry { get; set; }

    public string? TicketCustomerContactEmail { get; set; }

    public string? TicketCustomerContactPhone { get; set; }

    public string? TicketCustomerCompanyName { get; set; }

    public string? TicketCustomerCrn { get; set; }

    public string? TicketCustomerTaxId { get; set; }

    public string? TicketCustomerVatId { get; set; }

    /// <summary>
    /// Ticket totals: gross, discount, net, net after rounding and the rounding difference, all as
    /// decimals.
    /// </summary>
    public decimal TicketTotalAmountBruttoWithVat { get; set; }

    public decimal TicketDiscountAmountWithVat { get; set; }

    public decimal TicketTotalAmountNettoWithVat { get; set; }

    public decimal TicketTotalAmountNettoWithVatRounded { get; set; }

    public decimal TicketRoundingAmount { get; set; }

    public string? TicketName { get; set; }

    public string? TicketPurchaseType { get; set; }

    public string? TicketEmployeeName { get; set; }

    public string? TicketOriginDeviceName { get; set; }

    public string? TicketDeviceName { get; set; }

    public string? TicketLocationZoneName { get; set; }

    public string? TicketLocationTableName { get; set; }

    /// <summary>
    /// Ten payment slots numbered 1 to 10; a slot that is never set keeps a null name and an amount
    /// of 0.
    /// </summary>
    public string? PaymentType1Name { get; set; }

    public decimal PaymentType1Amount { get; set; }

    public string? PaymentType2Name { get; set; }

    public decimal PaymentType2Amount { get; set; }

    public string? PaymentType3Name { get; set; }

    public decimal PaymentType3Amount { get; set; }

    public string? PaymentType4Name { get; set; }

    public decimal PaymentType4Amount { get; set; }

    public string? PaymentType5Name { get; set; }

    public decimal PaymentType5Amount { get; set; }

    public string? PaymentType6Name { get; set; }

    public decimal PaymentType6Amount { get; set; }

    public string? PaymentType7Name { get; set; }

    public decimal PaymentType7Amount { get; set; }

    public string? PaymentType8Name { get; set; }

    public decimal PaymentType8Amount { get; set; }

    public string? PaymentType9Name { get; set; }

    public decimal PaymentType9Amount { get; set; }

    public string? PaymentType10Name { get; set; }

    public decimal PaymentType10Amount { get; set; }

    /// <summary>
    /// Writes name and amount into the slot with the given 1-based number, overwriting any earlier
    /// pair there; for example SetPaymentTypeInfo(3, "Card", 12.50m) fills PaymentType3Name and
    /// PaymentType3Amount.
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
            // Numbers outside 1 to 10, including 0, throw NotImplementedException before any slot
            // is changed, so an eleventh payment cannot be stored in this shape.
            default:
                throw new NotImplementedException($"Payment type between 1 and 10 expected.");
        }
    }
}
