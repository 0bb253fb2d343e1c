/*
 * Flattens closed tickets into TicketCsvEntry rows, one per ticket item. Each row first gets the
 * item's values and then the ticket's values. The first row of a ticket also gets its payments
 * summed per payment type. The conversion is a lazy iterator, so even the null check on the ticket
 * runs only when the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Math.Extensions;
using CyroRex.Portos.Link.ExportModules.Sale.Services.CSV;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Sale.Services.CSV
{
    internal static class TicketExtensions
    {
        /// <summary>
        /// A ticket with no items yields no rows, so its totals and payments do not appear in the
        /// export at all.
        /// </summary>
        internal static IEnumerable<TicketCsvEntry> ToCsvEntries(this Ticket ticket)
        {
            if (ticket == null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }

            for (int itemIndex = 0; itemIndex < ticket.Items.Count; itemIndex++)
            {
                TicketItem item = ticket.Items[itemIndex];

                var entry = new TicketCsvEntry();
                // The item is bound before the ticket; the two write disjoint properties, so the
                // order does not change the result.
                item.BindTo(entry, ticket);
                ticket.BindTo(entry);
                // Payments go on the first item's row only, so they are not repeated across the
                // ticket's rows.
                if (itemIndex == 0) ticket.Payments.BindTo(entry);

                yield return entry;
            }
        }

        private static void BindTo(this TicketPayments payments, TicketCsvEntry entry)
        {
            // Several payments with the same type number collapse into one slot: two payments of
            // type 1 for 10 and 15 give PaymentType1Amount 25.
            var groupedPayments = payments.GroupBy(i => i.PaymentType.Number);

            foreach (var paymentGroup in groupedPayments)
            {
                int paymentTypeNumber = paymentGroup.Key;
                decimal paymentAmount = paymentGroup.Sum(i => i.Amount.ToDomesticMoney()).Value.Amount;
                // The column name is the description of the first payment in the group.
                string paymentName = paymentGroup.First().PaymentType.Description;

                entry.SetPaymentTypeInfo(paymentTypeNumber, paymentName, paymentAmount);
            }
        }

        private static void BindTo(this TicketItem self, TicketCsvEntry entry, Ticket parentTicket)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (entry == null)
            {
                throw new ArgumentNullException(nameof(entry));
            }

            if (parentTicket == null)
            {
                throw new ArgumentNullException(nameof(parentTicket));
            }
                        
            // The same ticket discount rate feeds both the unit and the total net price of the
            // item.
            decimal ticketDiscountRate = parentTicket.DiscountRate;
            TicketItemPlu plu = self.Plu;

            entry.ItemDiscountAmountWithVat = self.DiscountAmount.Amount;
            entry.ItemDiscountRate = self.DiscountRate;
            entry.ItemQuantity = self.Quantity.Amount;
            entry.ItemQuantityUnit = self.Quantity.Unit;
            entry.ItemUnitPriceBruttoWithVat = self.UnitPriceBrutto.Amount;
            entry.ItemUnitPriceNettoWithVat = self.GetUnitPriceNetto(ticketDiscountRate).Amount;
            entry.ItemTotalPriceNettoWithVat = self.GetTotalPriceNetto(ticketDiscountRate).Amount;
            entry.ItemArticleCategoryLabel = plu.ArticleCategoryLabel;
            entry.ItemCode = (decimal)plu.Code;
            entry.ItemDescription = plu.Description;
            entry.ItemName = plu.Name;
            entry.ItemStockName = plu.StockName;
            // The type is written as the enum's name.
            entry.ItemType = plu.Type.ToString();
            entry.ItemVatRate = (decimal)plu.VatInfo.Rate;
        }

        private static void BindTo(this Ticket self, TicketCsvEntry entry)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (entry == null)
            {
                throw new ArgumentNullException(nameof(entry));
            }

            // Open tickets have no close info to bind, so they abort the conversion. GetAllTickets
            // queries only closed ones.
            if (!self.IsClosed)
            {
                throw new InvalidOperationException("Closed ticket is expected.");
            }

            var selfCloseInfo = self.CloseInfo;
            entry.TicketOpenDate = self.OpenDate;
            entry.TicketCloseDate = selfCloseInfo.CloseDate;
            entry.TicketNumber = selfCloseInfo.Number;
            entry.TicketFiscalName = selfCloseInfo.FiscalName;
            entry.TicketFiscalMemorySerialNumber = selfCloseInfo.FiscalMemorySerialNumber;
            entry.TicketDailySalesReportNumber = selfCloseInfo.DailySalesReportNumber;
            // Customer, address and contact are optional, and each missing level leaves its fields
            // null.
            entry.TicketCustomerCardId = self.Customer?.CardId;
            entry.TicketCustomerName = self.Customer?.Name;
            entry.TicketCustomerAddressStreet = self.Customer?.Address?.Street;
            entry.TicketCustomerAddressCity = self.Customer?.Address?.City;
            entry.TicketCustomerAddressZipCode = self.Customer?.Address?.ZipCode;
            entry.TicketCustomerAddressCountry = self.Customer?.Address?.Country;
            entry.TicketCustomerContactEmail = self.Customer?.Contact?.Email;
            entry.TicketCustomerContactPhone = self.Customer?.Contact?.Phone;
            entry.TicketCustomerContactMobile = self.Customer?.Contact?.Mobile;
            entry.TicketCustomerContactFax = self.Customer?.Contact?.Fax;
            entry.TicketCustomerCrn = self.Customer?.CRN;
            entry.TicketCustomerTaxId = self.Customer?.TaxId;
            entry.TicketCustomerVatId = self.Customer?.VatId;
            entry.TicketTotalAmountBruttoWithVat = self.TotalAmountBrutto.Amount;
            entry.TicketDiscountAmountWithVat = self.DiscountAmount.Amount;
            entry.TicketTotalAmountNettoWithVat = self.TotalAmountNetto.Amount;
            entry.TicketTotalAmountNettoWithVatRounded = self.TotalAmountNettoRounded.Amount;
            entry.TicketRoundingAmount = self.RoundingAmount.Amount;
            entry.TicketName = self.Name;
            entry.TicketPurchaseType = self.PurchaseType.ToString();
            // Employee is read without a null check, so every exported ticket is expected to carry
            // one.
            entry.TicketEmployeeName = self.Employee.Name;
            entry.TicketOriginDeviceName = self.OriginDeviceName;
            // Taken from the close info, unlike the origin device name on the line above.
            entry.TicketDeviceName = selfCloseInfo.DeviceName;
            entry.TicketLocationZoneName = self.Location?.ZoneName;
            entry.TicketLocationTableName = self.Location?.TableName;
        }
    }
}
