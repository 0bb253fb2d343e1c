/*
 * Flat, serializable copy of a daily sales report. Create turns the model's Money values into
 * plain decimals plus one CurrencyLabel, and GetVatRates and GetVatSummary rebuild the VAT model
 * from the stored VatSummary rows. A round trip therefore keeps each category's rate and income,
 * with every amount tagged again with CurrencyLabel.
 */
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Fiscals.Virtual.Models.DTO
{
	public sealed class DailySalesReportDto
	{
		public DailySalesReportDto() { }

		public uint Number { get; set; }

		public DateTime OpenDate { get; set; }

		public decimal CashTransferBalance { get; set; }

		public uint CashTransfersCount { get; set; }

		public decimal DiscountAmount { get; set; }

		public uint DiscountCount { get; set; }

		public decimal NegativeAmount { get; set; }

		public uint NegativeCount { get; set; }

		public decimal ReturnAmount { get; set; }

		public uint ReturnCount { get; set; }

		public uint TicketsCount { get; set; }

		public decimal RoundingUp { get; set; }

		public decimal RoundingDown { get; set; }

		public string CurrencyLabel { get; set; }

		public string FiscalMemorySerialNumber { get; set; }

		public decimal GrandTotal { get; set; }

		/// <summary>
		/// Both lists start empty, so a DTO built with the parameterless constructor can be
		/// enumerated without null checks unless a caller assigns null.
		/// </summary>
		public List<VatSummaryDto> VatSummary { get; set; } = new List<VatSummaryDto>();

		public List<PaymentSummaryDto> PaymentSummary { get; set; } = new List<PaymentSummaryDto>();

		internal VatRates GetVatRates()
		{
			// Rows are ordered by category so that category 1 lands first; VatRates throws unless
			// there are exactly five rows.
			var items = VatSummary.OrderBy(i => i.Category).Select(i => i.Rate).ToArray();
			return new VatRates(items);
		}

		internal VatCategoriesSummary GetVatSummary()
		{
			var currencyLabel = CurrencyLabel;
			var vatRates = GetVatRates();
			var result = new VatCategoriesSummary(vatRates, currencyLabel);

			// Categories with no row keep a zero amount, and a repeated category keeps the income
			// from its last row.
			foreach (var item in this.VatSummary)
			{
				var itemSummary = result.GetVatCategorySummary(item.Category);
				itemSummary.Amount = new Math.Money(item.Income, currencyLabel);
			}

			return result;
		}

		internal static DailySalesReportDto Create(DailySalesReport model)
		{
			var vatSummary = new List<VatSummaryDto>();

			// Each category summary is stored together with its rate so that GetVatRates can later
			// rebuild the same five-rate set.
			foreach (var vat in model.VatSummary)
			{
				var summary = new VatSummaryDto()
				{
					Category = vat.Category,
					Income = vat.Amount.Amount,
					Rate = vat.Rate
				};
				vatSummary.Add(summary);
			}

			var paymentSummary = new List<PaymentSummaryDto>();

			return new DailySalesReportDto()
			{
				CashTransferBalance = model.CashTransfersBalance.Amount,
				CashTransfersCount = model.CashTransfersCount,
				CurrencyLabel = model.CurrencyLabel,
				DiscountAmount = model.DiscountAmount.Amount,
				DiscountCount = model.DiscountCount,
				FiscalMemorySerialNumber = model.FiscalMemorySerialNumber,
				GrandTotal = model.GrandTotal.Amount,
				NegativeAmount = model.NegativeAmount.Amount,
				NegativeCount = model.NegativeCount,
				Number = model.Number,
				OpenDate = model.OpenDate,
				ReturnAmount = model.ReturnAmount.Amount,
				ReturnCount = model.ReturnCount,
				TicketsCount = model.TicketsCount,
				RoundingUp = model.RoundingUp.Amount,
				RoundingDown = model.RoundingDown.Amount,

				PaymentSummary = paymentSummary,
				VatSummary = vatSummary
			};
		}
	}
}
