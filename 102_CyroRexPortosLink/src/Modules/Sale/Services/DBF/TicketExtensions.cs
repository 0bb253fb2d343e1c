/*
 * Turns one ticket into DBF export rows, one per ticket item. Ticket-level values such as
 * identification, customer, totals, location and payment kind are read once and copied into every
 * row. Item-level values, the matched payment and a profitability amount and rate are worked out
 * per item. The method is an iterator, so nothing is read until the rows are enumerated, and any
 * exception surfaces during that enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using CyroRex.Math;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Sale.Services.DBF;

internal static class TicketExtensions
{
    internal static IEnumerable<SaleExportRow> ToSaleExportRows(this Ticket ticket)
    {
        var discountRate = ticket.DiscountRate;
        var operationTime = ticket.OpeningTime;
        var number = ticket.Number;
        var salesTicketFiscalName = ticket.Identification.FiscalName;
        var posName = ticket.Identification.DailySalesReportNumber.ToString();
        var posAsciiName =ticket.Identification.DailySalesReportNumber.ToString();
        var posSerialNumber = ticket.Identification.FiscalMemorySerialNumber;
        var posUnit2Name = ticket.Identification.OriginDeviceName;
        var posUnit3Name = ticket.Identification.DeviceName;
        var posUserName = ticket.Identification.EmployeeName;
        var customerFieldsName = ticket.Customer.Id;
        var customerFieldsSerial = ticket.Customer.CardSerialNumber;
        var customerFieldsDescription = ticket.Customer.Name;
        var customerFieldsAddress = ticket.Customer.AddressInfo.Street;
        var customerFieldsCity = ticket.Customer.AddressInfo.City;
        var customerFieldsCp = ticket.Customer.AddressInfo.ZipCode;
        var customerFieldsCountry = ticket.Customer.AddressInfo.Country;
        var customerFieldsEmail = ticket.Customer.ContactInfo.Email;
        var customerFieldsPhone = ticket.Customer.ContactInfo.Phone;
        var customerFieldsCompany = ticket.Customer.BusinessInfo.CompanyName;
        var customerFieldsComerciaNIF = ticket.Customer.BusinessInfo.TaxId;
        var customerFieldsComerciaCIF = ticket.Customer.BusinessInfo.VatId;
        // Totals come from the ticket's own methods; the rounded total and rounding amount use
        // RoundingMode.HalfAwayFromZero, which sends a midpoint such as 2.5 to 3 and -2.5 to -3.
        var totalAmount = ticket.GetTotalAmountWithVat().Amount;
        var totalDiscount = ticket.GetDiscountAmountWithVat().Amount;
        var totalNetPrice = ticket.GetTotalAmountNetOfDiscountWithVat().Amount;
        var totalAmountRounded = ticket.GetTotalAmountWithVatRounded(RoundingMode.HalfAwayFromZero).Amount;
        var totalRounding = ticket.GetRoundingAmount(RoundingMode.HalfAwayFromZero).Amount;
        var documentName = ticket.Name;
        var documentCustomerName = ticket.Customer.Name;
        var documentType = ticket.PurchaseType;
        var serverUserName = ticket.Identification.EmployeeName;
        var table = ticket.Location.TableName;
        var zone = ticket.Location.ZoneName;
        // The payment kind is written as its integer value, and the enum itself is used below to
        // pick the matching payment.
        var paymentKind = (int)ticket.PaymentKind;
        var ticketPayments = ticket.Payments;
        // A ticket without a total weight gives null here, which is then passed to the optional KG
        // field.
        var weightInKg = ticket.TotalWeight?.Amount;

        foreach (var i in ticket.Items)
        {
            var isBalanzaItem = i.IsBalanzaItem;
            var isNotGroupMember = i.IsNotGroupMember;
            var plu = i.Plu;
            var isAnonymous = plu.IsAnonymous;
            var pluTipo = (int)plu.Type;
            var pluCode = plu.Code;
            var pluName = plu.Name;
            var pluDescription = plu.Description;
            // pluCalculatedPrice is the whole line after the ticket's discount rate, while
            // pluPrice is the unit price read from the discounted-price table under that same
            // rate.
            var pluCalculatedPrice = i.GetTotalPriceAfterDiscountIncludingVat(discountRate).Amount;
            var pluPrice = i.PriceInfo.Price.Discounted[discountRate].Value.Amount;
            // Math.Round on a decimal without a mode rounds midpoints to even, so a rate of 10.5
            // becomes 10 and 11.5 becomes 12 before the cast to int.
            var pluIva = (int)System.Math.Round(plu.VatInfo.Rate);
            var pluTaxLabel = plu.VatInfo.Label;
            var quantity = i.Quantity.Amount;
            var pluUnit = i.Quantity.Unit;
            var tarificationMode = i.TarificationMode;
            var pluFamilyLabel = plu.ArticleCategoryLabel;

            // The first payment whose type equals the ticket's payment kind, so the result is the
            // same for every item; with no match, both values below are null.
            var payment = ticketPayments.FirstOrDefault(i => i.PaymentType == ticket.PaymentKind);
            var typePaymentDocumentOrigin = payment?.PaymentType.Name;
            var typePaymentOriginAmount = payment?.Amount.Amount;

            // Profitability
            decimal? itemProfitabilityAmount = null;
            decimal? itemProfitabilityRate = null;

            // Items with serial numbers take profitability from their serial-number entries,
            // searching all entries' values for the first one carrying each of the two labels. The
            // row gets values only when both are found; otherwise PROFIT and RATEPROFIT stay null.
            if (i.HasSerialNumber)
            {
                var serialNumberEntries = i.SerialNumberEntries;

                var profitabilityAmount = serialNumberEntries.SelectMany(i => i.Profitability.Values).FirstOrDefault(i => i.PriceComponentLabel == ProfitabilityInfo.IvaNetSalePriceLabel)?.Amount;
                var profitabilityRate = serialNumberEntries.SelectMany(i => i.Profitability.Values).FirstOrDefault(i => i.PriceComponentLabel == ProfitabilityInfo.IvaNetProfitabilityRateLabel)?.Amount;
                if (profitabilityAmount is not null && profitabilityRate is not null)
                {
                    itemProfitabilityAmount = profitabilityAmount;
                    itemProfitabilityRate = profitabilityRate;
                }
            }
            else
            {
                // Other items derive profitability from the PLU: the amount is the reference price
                // minus the rounded component under this label, and the rate is that amount
                // divided by the same component, rounded to 6 decimals. Example: a reference of
                // 12.10 and a component of 10.00 give an amount of 2.10 and a rate of 0.21. A zero
                // component makes decimal.Divide throw DivideByZeroException.
                var priceWithoutTaxToPublicPriceComponentLabel = "IVA NETO SIN IVA";
                var profitabilityAmount = plu.Prices.Reference.Value.Amount - plu.Components.Components[priceWithoutTaxToPublicPriceComponentLabel].Rounded.Amount;
                var profitabilityRate = System.Math.Round(decimal.Divide(profitabilityAmount, plu.Components.Components[priceWithoutTaxToPublicPriceComponentLabel].Rounded.Amount), 6);

                itemProfitabilityAmount = profitabilityAmount;
                itemProfitabilityRate = profitabilityRate;
            }

            var row = new SaleExportRow();
            row.SetOptional(i => i.Familia, pluFamilyLabel);
            row.SetOptional(i => i.P_UNIT2, posUnit2Name);
            row.SetOptional(i => i.P_UNIT3, posUnit3Name);
            row.SetOptional(i => i.P_USER, posUserName);
            row.SetOptional(i => i.C_F_NAME, customerFieldsName);
            row.SetOptional(i => i.C_F_SER, customerFieldsSerial);
            row.SetOptional(i => i.C_F_DESC, customerFieldsDescription);
            row.SetOptional(i => i.C_F_COMP, customerFieldsCompany);
            row.SetOptional(i => i.C_F_ADDR, customerFieldsAddress);
            row.SetOptional(i => i.C_F_CITY, customerFieldsCity);
            row.SetOptional(i => i.C_F_CP, customerFieldsCp);
            row.SetOptional(i => i.C_F_COUN, customerFieldsCountry);
            row.SetOptional(i => i.C_F_NIF, customerFieldsComerciaNIF);
            row.SetOptional(i => i.C_F_EMAIL, customerFieldsEmail);
            row.SetOptional(i => i.C_F_PHON, customerFieldsPhone);
            row.SetOptional(i => i.C_F_CIF, customerFieldsComerciaCIF);
            row.SetOptional(i => i.KG, weightInKg);
            // The opening time is written as the ticket's date and time, formatted by
            // ExportToSaleRowDateFormat.
            row.Set(i => i.T_DATETIME, operationTime.Value.ExportToSaleRowDateFormat());
            row.Set(i => i.T_NUM, number.Value.ToString());
            row.Set(i => i.P_NAME, posName);
            row.Set(i => i.P_ASCII_NAME, posAsciiName);
            row.Set(i => i.P_SERIAL_NUMBER, posSerialNumber);
            row.Set(i => i.C_DOC_NAME, documentName?.Value);
            row.Set(i => i.C_DOC_CP, documentCustomerName);
            row.Set(i => i.C_DOC_TYPE, documentType);
            row.Set(i => i.P_SUP_NAME, serverUserName);
            // Zone and table names are null when the ticket has no zone or table; the zone name
            // also fills T_ZONA below.
            row.Set(i => i.T_TYPE_NAME, zone?.Name.Value);
            row.Set(i => i.D_NAME, salesTicketFiscalName.Value);
            row.Set(i => i.T_TAV_NAME, table?.Name.Value);
            // Constant columns on every row: one diner, an empty T_R_RECAR, false for T_PPEN and
            // D_FREE, and zero for T_FREE, COEFICIENT and COEFICIEN2.
            row.Set(i => i.T_COMENSALES_NUM, 1.ToString());
            row.Set(i => i.T_TOTAL, totalAmount);
            row.Set(i => i.T_DESC, totalDiscount);
            row.Set(i => i.T_R_RECAR, string.Empty);
            row.Set(i => i.T_SUBTOTAL, totalNetPrice);
            row.Set(i => i.T_R_TOTAL_ROUNDED, totalAmountRounded);
            row.Set(i => i.T_R_ROUNDING, totalRounding);
            row.Set(i => i.T_IVA_SELECTED, pluIva);
            row.Set(i => i.IS_BALANZA, isBalanzaItem);
            row.Set(i => i.PODCH, isNotGroupMember);
            row.Set(i => i.T_PPEN, false);
            row.Set(i => i.AN, isAnonymous);
            row.Set(i => i.D_FREE, false);
            row.Set(i => i.T_TYPE, paymentKind);
            row.Set(i => i.UP_BASE, pluPrice);
            row.Set(i => i.T_FREE, 0);
            // Service charge including VAT, or 0 when the ticket has no service.
            row.Set(i => i.P_TSERVICE_AMOUNT, ticket.Service?.ChargeAmountIncVat.Amount ?? 0M);
            // T_R_TOTAL holds this item's line total, while T_TOTAL above holds the whole ticket's
            // total repeated on each row.
            row.Set(i => i.T_R_TOTAL, pluCalculatedPrice);
            row.Set(i => i.MODO_TARIFICACION, tarificationMode);
            row.Set(i => i.P_TIPO, pluTipo);
            row.Set(i => i.CODIGO, pluCode.Value);
            row.Set(i => i.ARTICULO, pluName?.Value);
            row.Set(i => i.DESCRIPCIO, pluDescription);
            row.Set(i => i.COEFICIENT, 0M);
            row.Set(i => i.COEFICIEN2, 0M);
            // IVA repeats the rounded integer rate already written to T_IVA_SELECTED.
            row.Set(i => i.IVA, pluIva);
            row.Set(i => i.IVA_DESCRIP, pluTaxLabel);
            row.Set(i => i.U_AMOUNT, quantity);
            row.Set(i => i.UNIDAD, pluUnit);
            row.Set(i => i.T_ZONA, zone?.Name.Value);
            // T_NCOMEN receives the ticket number without conversion, whereas T_NUM holds it as
            // text.
            row.Set(i => i.T_NCOMEN, number.Value);
            row.Set(i => i.PROFIT, itemProfitabilityAmount);
            row.Set(i => i.RATEPROFIT, itemProfitabilityRate);

            // Payment
            row.SetOptional(i => i.TPAGO, typePaymentDocumentOrigin ?? string.Empty);
            row.SetOptional(i => i.MPAGO, typePaymentOriginAmount);
            row.SetOptional(i => i.RPAGO, string.Empty);

            // Each row is handed out as soon as it is built, so a caller that stops early never
            // converts the later items.
            yield return row;
        }
    }
}
