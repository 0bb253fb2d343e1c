/*
 * Turns a closed ticket into sale export rows, one per item whose Plu is not anonymous.
 * Ticket-wide values (close date and time, table name, close number, single payment type, cashier,
 * terminal, customer card) are computed once and repeated on every row. Item values supply the
 * quantity, amounts, discount and VAT. Text is stripped of apostrophes where noted and cropped to
 * fixed widths before going into a row.
 */
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Helpers;
using CyroRex.Portos.Link.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Sale.Models;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CyroRex.Portos.Link.ExportModules.Sale.Extensions
{
    internal static class TicketExtensions
    {
        /// <summary>
        /// Being an iterator, the null and closed checks run only when enumeration begins, not when
        /// this method is called.
        /// </summary>
        internal static IEnumerable<SaleExportRow> ToSaleExportRows(this Ticket ticket)
        {
            if (ticket == null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }
            if (!ticket.IsClosed)
            {
                throw new ArgumentException("Closed ticket expected.", nameof(ticket));
            }

            var discountRate = ticket.DiscountRate;
            var dodDate = ticket.CloseInfo.CloseDate;
            // Time is formatted as 24-hour HH:mm with invariant culture, e.g. 14:05.
            var encodedTime = dodDate.ToString("HH:mm", CultureInfo.InvariantCulture);
            var encodedTableName = ticket.Name
                .RemoveApostrophes()
                .Crop(12);
            var encodedDucNumber = ticket.CloseInfo.Number;
            // Filled only when there is exactly one payment; with none, several, or a null
            // Payments list it stays null.
            var encodedFnoInvoiceNumber = ticket.Payments?.Count == 1
                ? ticket.Payments[0].PaymentType.Description
                : null;
            var encodedCashierName = ticket.Employee.Name;
            var encodedTerminalName = ticket.CloseInfo.DeviceName;
            // Null when there is no customer or no card id; otherwise cropped to 8 characters.
            var encodedCustomerCardId = ticket.Customer?.CardId
                ?.Crop(8);

            foreach (var ticketItem in ticket.Items)
            {
                var ticketItemPlu = ticketItem.Plu;
                // A missing Plu throws mid-enumeration, after earlier items' rows may already have
                // been consumed.
                if (ticketItemPlu == null)
                {
                    throw new InvalidOperationException("Ticket item Plu is not set.");
                }
                // Anonymous Plu items produce no row.
                if (ticketItemPlu.IsAnonymous)
                {
                    continue;
                }

                var encodedGroupName = ticketItemPlu.StockName
                    .RemoveApostrophes()
                    .Crop(3);
                var encodedPluCode = ticketItemPlu.Code.ToString();
                var encodedPluName = ticketItemPlu.Name
                    .RemoveApostrophes()
                    .Crop(20);
                var encodedPluMeasureUnit = ticketItem.Quantity.Unit
                    .Crop(3);
                var convertedQuantity = (double)ticketItem.Quantity.Amount;
                // Netto applies the ticket discount rate to the item total, and the discount
                // column is brutto minus netto; e.g. brutto 10.00 and netto 9.00 give 1.00.
                var nettoValue = ticketItem.GetTotalPriceNetto(discountRate);
                var bruttoValue = ticketItem.TotalPriceBrutto;
                var discountValue = bruttoValue - nettoValue;
                // The percentage column combines the ticket and item rates only when the Plu
                // allows discounts; otherwise it is 0, even though the discount amount is still
                // brutto minus netto.
                var appliedDiscountRate = ticketItem.Plu.IsDiscountAllowed
                    ? DiscountRateHelper.GetCombinedDiscountRate(discountRate, ticketItem.DiscountRate)
                    : 0;
                var encodedPluGroupName = ticketItemPlu.ArticleCategoryLabel
                    .RemoveApostrophes()
                    .Crop(3);
                var vatRate = ticketItemPlu.VatInfo.Rate;
                var vatCategory = ticketItemPlu.VatInfo.Category;
                // VAT is derived from the netto amount at the Plu's VAT rate.
                var vatValue = VATHelper.GetVATFromAmount(nettoValue, vatRate);
                // Each listed Plu type maps to one letter; any other type gives the null
                // character.
                var encodedVatType = ticketItemPlu.Type switch
                {
                    PluType.Recipe => 'R',
                    PluType.StockItem => 'K',
                    PluType.Credit => 'C',
                    PluType.Discount => 'D',
                    PluType.Service => 'S',
                    _ => '\0'
                };

                // KOD is always 'u', the cashier name is cropped to 3 characters, the terminal
                // keeps its last 2 characters, FNO is cropped to 7, and amounts are cast to
                // double.
                yield return new SaleExportRow()
                {
                    SKL = encodedGroupName,
                    OZN = encodedPluCode,
                    NAZ = encodedPluName,
                    JED = encodedPluMeasureUnit,
                    MNO = convertedQuantity,
                    RES = (double)nettoValue.Amount,
                    REB = (double)bruttoValue.Amount,
                    DEN = dodDate,
                    CAS = encodedTime,
                    GRU = encodedPluGroupName,
                    STOL = encodedTableName,
                    ZLAVA = (double)discountValue.Amount,
                    ZLAVA_P = (double)appliedDiscountRate,
                    DAN = (double)vatValue.Amount,
                    DPH = vatRate,
                    DPH_T = vatCategory,
                    DUC = encodedDucNumber.ToString(),
                    FNO = encodedFnoInvoiceNumber?.Crop(7),
                    KOD = 'u',
                    PRA = encodedCashierName.Crop(3),
                    TER = encodedTerminalName.LastNChars(2),
                    TYP = encodedVatType,
                    ZAK = encodedCustomerCardId,
                };
            }
        }
    }
}
