/*
 * Collects the sold PLUs of one article category within a group. Repeated sales of the same PLU
 * are merged into a single SaleStatsPlu entry, and the category sums their revenue with and
 * without VAT and their cost.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CyroRex.mPOS.Core.Models;
using CyroRex.Math;
using CyroRex.Math.Extensions;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
    internal sealed class SaleStatsAnalyticalGroupArticleCategory : IProfitCalculable
    {
        private readonly List<SaleStatsPlu> plus;
        private readonly string domesticCurrencyLabel;

        public SaleStatsAnalyticalGroupArticleCategory(string label, string description, string domesticCurrencyLabel)
        {
            if (string.IsNullOrEmpty(label))
            {
                throw new ArgumentException($"'{nameof(label)}' cannot be null or empty", nameof(label));
            }

            if (string.IsNullOrEmpty(description))
            {
                throw new ArgumentException($"'{nameof(description)}' cannot be null or empty", nameof(description));
            }

            if (string.IsNullOrWhiteSpace(domesticCurrencyLabel))
            {
                throw new ArgumentException($"'{nameof(domesticCurrencyLabel)}' cannot be null or whitespace", nameof(domesticCurrencyLabel));
            }

            this.Label = label;
            this.Description = description;
            this.domesticCurrencyLabel = domesticCurrencyLabel;
            this.plus = new List<SaleStatsPlu>();
        }

        public string Label { get; }

        public string Description { get; }

        /// <summary>
        /// The list is exposed through a read-only interface but is still the live list, so callers
        /// see later additions.
        /// </summary>
        public IReadOnlyList<SaleStatsPlu> Plus { get => plus; }

        internal void AddSourcePlu(StockTransferItemPlu plu, decimal stockTransferDiscountRate)
        {
            if (plu is null)
            {
                throw new ArgumentNullException(nameof(plu));
            }

            var pluId = plu.GetPluId();
            // PLUs are merged by PluId equality. A second sale of the same PLU adds its quantity,
            // revenue and cost to the existing entry instead of creating a new one, which keeps at
            // most one entry per PluId.
            var existingSaleStatsPlu = this.plus.FirstOrDefault(i => i.PluId == pluId);

            if (existingSaleStatsPlu is not null)
            {
                existingSaleStatsPlu.Add(plu, stockTransferDiscountRate);
                return;
            }

            var saleStatsPlu = new SaleStatsPlu(plu, stockTransferDiscountRate);
            this.plus.Add(saleStatsPlu);
        }

        /// <summary>
        /// Each total sums the per-PLU figures with SumOrDefault, passing the domestic currency
        /// label.
        /// </summary>
        public Money GetRevenueWithoutVat()
            => this.Plus.SumOrDefault(i => i.TotalRevenueWithoutVat, this.domesticCurrencyLabel);

        public Money GetRevenueWithVat()
            => this.Plus.SumOrDefault(i => i.TotalRevenueWithVat, this.domesticCurrencyLabel);

        public Money GetCostWithoutVat()
            => this.Plus.SumOrDefault(i => i.GetCostWithoutVat(), this.domesticCurrencyLabel);

        /// <summary>
        /// True until the first PLU is added.
        /// </summary>
        internal bool IsEmpty() => this.Plus.Count == 0;
    }
}
