/*
 * Derives virtual-fiscal values from a core DailySalesReport. Its VAT summary is built from
 * FiscalInfo.VatIncomes: their rates, ordered by category, become the VatRates, and each income
 * total is then written into the matching category slot. The cash-transfer balance and count read
 * CashTransfers and fall back to zero when that list is null.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals.Virtual.Models;
using CyroRex.Math.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using DailySalesReport = CyroRex.mPOS.Core.Models.DailySalesReport;
using VatRates = CyroRex.mPOS.Fiscals.Virtual.Models.VatRates;

namespace CyroRex.mPOS.Fiscals.Virtual.Extensions
{
	internal static class DailySalesReportExtensions
	{
		public static VatCategoriesSummary GetVatSummary(this DailySalesReport self)
		{
			if (self == null)
			{
				throw new ArgumentNullException(nameof(self));
			}

			var fiscalInfo = self.FiscalInfo;
			if (fiscalInfo == null)
			{
				throw new ArgumentException(
					"Fiscal info is required to get VAT summary from daily sales report.",
					nameof(self));
			}

			// VatRates demands exactly five valid rates, so VatIncomes must hold five entries; any
			// other count makes this call throw.
			var vatRates = fiscalInfo.GetVatRates();
			var result = new VatCategoriesSummary(vatRates, self.CurrencyLabel);

			foreach (var item in fiscalInfo.VatIncomes)
			{
				var itemSummary = result.GetVatCategorySummary(item.VATCategory);
				// The amount is assigned, not added, so if two incomes share a category the later
				// one overwrites the earlier.
				itemSummary.Amount = item.TotalAmount;
			}

			return result;
		}

		private static VatRates GetVatRates(this DailySalesReportFiscalInfo self)
		{
			if (self == null)
			{
				throw new ArgumentNullException(nameof(self));
			}

			// Sorting by category puts category 1's rate at position 0, which matches the
			// category-minus-one indexing in VatRates.GetRate.
			var items = self.VatIncomes.OrderBy(i => i.VATCategory);
			var values = new List<byte>();

			foreach (var item in items)
			{
				values.Add(item.VATRate);
			}

			return new VatRates(values.ToArray());
		}

		public static Math.Money GetCashTransferBalance(this DailySalesReport self)
		{
			if (self == null)
			{
				throw new ArgumentNullException(nameof(self));
			}

			var balance = self.CashTransfers?.Sum(i => i.Amount);

			return balance ?? new Math.Money(decimal.Zero, self.CurrencyLabel);
		}

		public static uint GetCashTransfersCount(this DailySalesReport self)
		{
			if (self == null)
			{
				throw new ArgumentNullException(nameof(self));
			}

			var items = self.CashTransfers;
			return items == null ? 0 : (uint)items.Count;
		}
	}
}
