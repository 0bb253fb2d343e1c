/*
 * Derives VAT and cash-transfer figures from the core DailySalesReport model. GetVatSummary
 * requires FiscalInfo and builds its rate table from FiscalInfo.VatIncomes through the private
 * GetVatRates, then fills each category amount from those same incomes. Both cash-transfer helpers
 * treat a null CashTransfers list as no transfers.
 */
using System;
using System.Linq;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
using DailySalesReport = CyroRex.mPOS.Core.Models.DailySalesReport;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Extensions
{
	using VatRates = mPOS.API.Modules.Fiscals.PortosGarlelia.Models.VatRates;
    internal static class DailySalesReportExtensions
    {
        public static VatCategoriesSummary GetVatSummary(this DailySalesReport self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            // Without FiscalInfo there are neither rates nor incomes, so the call fails with
            // ArgumentException rather than returning an empty summary.
            if (self.FiscalInfo == null)
            {
                throw new ArgumentException("Fiscal info is required to get VAT summary from daily sales report.", nameof(self));
            }

            var fiscalInfo = self.FiscalInfo;

            var summary = new VatCategoriesSummary(fiscalInfo.GetVatRates(), self.CurrencyLabel);

            foreach (var vatIncome in fiscalInfo.VatIncomes)
            {
                var vatCategorySummary = summary.GetVatCategorySummary((VatCategory)vatIncome.VATCategory);

                // The category amount is assigned, not added, so if two incomes share a category,
                // the later one in VatIncomes wins.
                vatCategorySummary.Amount = vatIncome.TotalAmount;
            }

            return summary;
        }

        private static VatRates GetVatRates(this DailySalesReportFiscalInfo self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            // Ordering by VATCategory puts rates in ascending category order, the same order
            // DailySalesReportDto.GetVatRates uses.
            var vatCategoryIncomes = self.VatIncomes.OrderBy(i => i.VATCategory);
            var rates = new System.Collections.Generic.List<byte>();

            foreach (var vatCategoryIncome in vatCategoryIncomes)
            {
                rates.Add(vatCategoryIncome.VATRate);
            }

            return new VatRates(rates.ToArray());
        }

        public static Money GetCashTransferBalance(this DailySalesReport self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            // Only a null CashTransfers list reaches the ?? branch, which gives zero in the
            // report's currency; a non-null list is totalled with Sum over its Money amounts.
            return self.CashTransfers?.Sum(i => i.Amount)
                ?? new Money(decimal.Zero, self.CurrencyLabel);
        }

        public static uint GetCashTransfersCount(this DailySalesReport self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            // A null list counts as 0; otherwise the list's Count is cast to uint.
            return (uint)(self.CashTransfers?.Count ?? 0);
        }
    }
}
