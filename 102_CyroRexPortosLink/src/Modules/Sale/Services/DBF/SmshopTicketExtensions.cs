using System;
using System.Collections.Generic;
using System.Globalization;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Helpers;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Sale.Services.DBF;

/// <summary>
/// The rows of the SMSHOP export file for a closed ticket, one per item of a PLU with a stock; the
/// texts are cut to the widths of their columns.
/// </summary>
internal static class TicketExtensions
{
    /// <summary>
    /// This is an iterator, so the argument checks run when enumeration starts, not at the call.
    /// </summary>
    internal static IEnumerable<SaleExportRow> ToSaleExportRows(this Ticket ticket)
    {
        if (ticket == null)
        {
            throw new ArgumentNullException(nameof(ticket));
        }
        if (!ticket.IsClosed || ticket.CloseInfo is null)
        {
            throw new ArgumentException("Closed ticket expected.", nameof(ticket));
        }

        var discountRate = ticket.DiscountRate;
        // Falls back to the open date when no close date is set.
        var closeDate = ticket.CloseDate ?? ticket.OpenDate;
        var encodedTime = closeDate.ToString("HH:mm", CultureInfo.InvariantCulture);
        var encodedTableName = (ticket.Name ?? string.Empty).RemoveApostrophes().Crop(12);
        var encodedDucNumber = ticket.CloseInfo.Number.ToString(CultureInfo.InvariantCulture);
        var encodedFnoInvoiceNumber = ticket.InvoiceNumber;
        var encodedCashierName = ticket.Employee.Name ?? string.Empty;
        var encodedTerminalName = ticket.CloseInfo.DeviceName ?? string.Empty;
        var encodedCustomerCardId = ticket.Customer?.CardSerialNumber?.Crop(8);

        foreach (var ticketItem in ticket.Items)
        {
            // An item without a PLU throws mid-enumeration, after the rows before it were yielded.
            var ticketItemPlu = ticketItem.Plu ?? throw new InvalidOperationException("Ticket item Plu is not set.");
            if (ticketItemPlu.IsAnonymous)
            {
                continue;
            }

            var nettoValue = ticketItem.GetTotalPriceAfterDiscountIncludingVat(discountRate).Amount;
            var bruttoValue = ticketItem.TotalPriceIncludingVat.Amount;
            // The rate is zero when the PLU allows no discount, or when no rate is set on the
            // ticket or the item.
            var appliedDiscountRate = ticketItemPlu.IsDiscountAllowed
                ? DiscountRateHelper.GetCombinedDiscountRate(discountRate, ticketItem.DiscountRate)?.ToDecimal() ?? 0m
                : 0m;
            decimal vatRate = ticketItemPlu.VatInfo.Rate;
            int vatCategory = ticketItemPlu.VatInfo.Category;
            // This is the VAT contained in the price after discount: 12.00 at 20 % gives 12.00 −
            // 10.00 = 2.00.
            var vatValue = nettoValue - (nettoValue / (1 + (vatRate / 100m)));

            // ZLAVA is the difference between the price before and after discount. DPH takes the
            // rate's integer part, so 10.5 becomes 10. TER keeps the last two characters of the
            // device name: "POS12" gives "12". PLU types outside the three listed give '\0'.
            yield return new SaleExportRow()
            {
                SKL = ticketItemPlu.StockName.RemoveApostrophes().Crop(3),
                OZN = ticketItemPlu.Code.ToString(CultureInfo.InvariantCulture),
                NAZ = (ticketItemPlu.Name ?? string.Empty).RemoveApostrophes().Crop(20),
                JED = (ticketItem.Quantity.Unit ?? string.Empty).Crop(3),
                MNO = (double)ticketItem.Quantity.Amount,
                RES = (double)nettoValue,
                REB = (double)bruttoValue,
                DEN = closeDate,
                CAS = encodedTime,
                GRU = (ticketItemPlu.ArticleCategoryLabel ?? string.Empty).RemoveApostrophes().Crop(3),
                STOL = encodedTableName,
                ZLAVA = (double)(bruttoValue - nettoValue),
                ZLAVA_P = (double)appliedDiscountRate,
                DAN = (double)System.Math.Round(vatValue, 2),
                DPH = (int)vatRate,
                DPH_T = vatCategory,
                DUC = encodedDucNumber,
                FNO = encodedFnoInvoiceNumber?.Crop(7),
                KOD = 'u',
                PRA = encodedCashierName.Crop(3),
                TER = encodedTerminalName.Length > 2 ? encodedTerminalName.Substring(encodedTerminalName.Length - 2) : encodedTerminalName,
                TYP = ticketItemPlu.Type switch
                {
                    PluType.StockItem => 'R',
                    PluType.Recipe => 'K',
                    PluType.Service => 'S',
                    _ => '\0',
                },
                ZAK = encodedCustomerCardId,
            };
        }
    }
}
