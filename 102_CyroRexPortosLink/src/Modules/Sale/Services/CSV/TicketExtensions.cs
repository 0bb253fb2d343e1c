/*
 * Turns closed tickets into flat CSV rows, one per ticket item. Each row gets the item's fields,
 * then the ticket's header, customer, totals and location fields, and the first row of a ticket
 * also gets its payments grouped by payment type. The private BindTo overloads each fill one part
 * of the same TicketCsvEntry.
 */
namespace CyroRex.Portos.Link.Modules.Sale.Services.CSV
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using CyroRex.Math.Extensions;
	using CyroRex.Portos.Core.Models;
	using CyroRex.Portos.Link.ExportModules.Sale.Services.CSV;

	internal static class TicketExtensions
	{
		/// <summary>
		/// Being an iterator, the null check runs on first enumeration, not at the call. A ticket
		/// with no items yields no rows; one with three items yields three, and payment columns are
		/// set only on the first, so summing them over rows counts each payment once.
		/// </summary>
		internal static IEnumerable<TicketCsvEntry> ToCsvEntries(this Ticket ticket)
		{
			if (ticket is null)
			{
				throw new ArgumentNullException(nameof(ticket));
			}

			var ticketItems = ticket.Items;
			for (int i = 0; i < ticketItems.Count; i++)
			{
				var ticketItem = ticketItems[i];

				var entry = new TicketCsvEntry();
				ticketItem.BindTo(entry, ticket);
				ticket.BindTo(entry);

				if (i == 0)
				{
					ticket.Payments.BindTo(entry, ticket.CurrencyLabel);
				}

				yield return entry;
			}
		}

		private static void BindTo(this TicketPayments payments, TicketCsvEntry entry, string currencyLabel)
		{
			// One SetPaymentTypeInfo call is made per payment type number, so two payments of type
			// 1 and one of type 2 give two calls, the type 1 call carrying their combined amount
			// as SumToDomesticPriceOrDefault computes it with the ticket's currency label.
			var groupedByPaymentType = payments.GroupBy(i => i.PaymentType.Number);

			foreach (var payment in groupedByPaymentType)
			{
				var paymentTypeNumber = payment.Key;
				var paymentForeignAmount = payment.SumToDomesticPriceOrDefault(i => i.Amount, currencyLabel);
				// The name comes from the group's first payment; other payments with the same
				// number are not consulted for it.
				var paymentTypeName = payment.First().PaymentType.Description;

				entry.SetPaymentTypeInfo(paymentTypeNumber, paymentTypeName, paymentForeignAmount.Amount);
			}
		}

		private static void BindTo(this TicketItem self, TicketCsvEntry entry, Ticket parentTicket)
		{
			if (self is null)
			{
				throw new ArgumentNullException(nameof(self));
			}
			
			if (entry is null)
			{
				throw new ArgumentNullException(nameof(entry));
			}

			if (parentTicket is null)
			{
				throw new ArgumentNullException(nameof(parentTicket));
			}

			// The ticket-wide discount rate is passed into both after-discount price calculations,
			// so the netto unit and total prices reflect it as well as the item itself.
			var ticketDiscount = parentTicket.DiscountRate;
			var itemPlu = self.Plu;

			entry.ItemDiscountAmountWithVat = self.DiscountPriceIncludingVat.Amount;
			entry.ItemDiscountRate = (decimal)self.DiscountRate;
			entry.ItemQuantity = self.Quantity.Amount;
			// A null unit is written as "x".
			entry.ItemQuantityUnit = self.Quantity.Unit ?? "x";
			entry.ItemUnitPriceBruttoWithVat = self.UnitPriceIncludingVat.Amount;
			entry.ItemUnitPriceNettoWithVat = self.GetUnitPriceAfterDiscountIncludingVat(ticketDiscount).Amount;
			entry.ItemTotalPriceNettoWithVat = self.GetTotalPriceAfterDiscountIncludingVat(ticketDiscount).Amount;
			entry.ItemArticleCategoryLabel = itemPlu.ArticleCategoryLabel;
			entry.ItemCode = (decimal)itemPlu.Code;
			entry.ItemDescription = itemPlu.Description;
			entry.ItemName = itemPlu.Name;
			entry.ItemStockName = itemPlu.StockName;
			entry.ItemType = itemPlu.Type.ToString();
			entry.ItemVatRate = (decimal)itemPlu.VatInfo.Rate;
		}

		private static void BindTo(this Ticket self, TicketCsvEntry entry)
		{
			if (self is null)
			{
				throw new ArgumentNullException(nameof(self));
			}

			if (entry is null)
			{
				throw new ArgumentNullException(nameof(entry));
			}

			// A ticket that is not closed, or lacks a close date or close info, throws; through
			// ToArray in the export this aborts the whole file.
			if (!self.IsClosed || !self.CloseDate.HasValue || self.CloseInfo is null)
			{
				throw new InvalidOperationException($"Closed ticket is expected.");
			}

			var closeInfo = self.CloseInfo;

			entry.TicketOpenDate = self.OpenDate;
			entry.TicketCloseDate = self.CloseDate.Value;
			entry.TicketNumber = closeInfo.Number;
			entry.TicketFiscalName = closeInfo.FiscalName;
			entry.TicketFiscalMemorySerialNumber = closeInfo.FiscalMemorySerialNumber;
			entry.TicketDailySalesReportNumber = closeInfo.DailySalesReportNumber;

			// Customer, address, company and location are optional; when any is null, the fields
			// read through it become null instead of throwing.
			entry.TicketCustomerId = self.Customer?.Id;
			entry.TicketCustomerCardSerialNumber = self.Customer?.CardSerialNumber;
			entry.TicketCustomerName = self.Customer?.GetOrCreateFullName();
			entry.TicketCustomerAddressStreet = self.Customer?.Address?.Street;
			entry.TicketCustomerAddressCity = self.Customer?.Address?.City;
			entry.TicketCustomerAddressZipCode = self.Customer?.Address?.PostalCode;
			entry.TicketCustomerAddressCountry = self.Customer?.Address?.Country;
			entry.TicketCustomerContactEmail = self.Customer?.Email;
			entry.TicketCustomerContactPhone = self.Customer?.Phone;
			entry.TicketCustomerCompanyName = self.Customer?.Company?.Name;
			entry.TicketCustomerCrn = self.Customer?.Company?.CRN;
			entry.TicketCustomerTaxId = self.Customer?.Company?.TaxId;
			entry.TicketCustomerVatId = self.Customer?.Company?.VatId;

			entry.TicketTotalAmountBruttoWithVat = self.TotalPriceIncludingVat.Amount;
			entry.TicketDiscountAmountWithVat = self.DiscountPriceIncludingVat.Amount;
			entry.TicketTotalAmountNettoWithVat = self.TotalPriceAfterDiscountIncludingVat.Amount;
			entry.TicketTotalAmountNettoWithVatRounded = self.TotalPriceAfterDiscountIncludingVatAndRounding.Amount;
			entry.TicketRoundingAmount = self.RoundingAmount.Amount;

			entry.TicketName = self.Name;
			entry.TicketPurchaseType = self.PurchaseType.ToString();
			entry.TicketEmployeeName = self.Employee.Name;
			entry.TicketOriginDeviceName = self.OriginDeviceName;

			entry.TicketDeviceName = closeInfo.DeviceName;
			entry.TicketLocationZoneName = self.Location?.ZoneName;
			entry.TicketLocationTableName = self.Location?.TableName;
		}
	}
}
