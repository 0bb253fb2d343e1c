/*
 * Shared base for sale statistics groups. It holds the group's category entries in a protected
 * list and derives cost and revenue totals by summing over them. Naming and the rule for accepting
 * a PLU are left to subclasses, which fill the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CyroRex.Math;
using CyroRex.Math.Extensions;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
    internal abstract class SaleStatsAnalyticalGroupBase : ISaleStatsAnalyticalGroup
    {
        protected readonly string domesticCurrencyLabel;
        protected readonly List<SaleStatsAnalyticalGroupArticleCategory> articleCategories;

        public SaleStatsAnalyticalGroupBase(string domesticCurrencyLabel)
        {
            if (string.IsNullOrWhiteSpace(domesticCurrencyLabel))
            {
                throw new ArgumentException($"'{nameof(domesticCurrencyLabel)}' cannot be null or whitespace", nameof(domesticCurrencyLabel));
            }

            this.domesticCurrencyLabel = domesticCurrencyLabel;
            this.articleCategories = new List<SaleStatsAnalyticalGroupArticleCategory>();
        }

        public abstract string Name { get; }

        public IReadOnlyCollection<SaleStatsAnalyticalGroupArticleCategory> ArticleCategories => this.articleCategories;

        /// <summary>
        /// All is true on an empty list, so a group with no categories counts as empty, as does one
        /// whose categories hold no PLUs.
        /// </summary>
        public bool IsEmpty() => this.ArticleCategories.All(i => i.IsEmpty());

        public abstract bool TryAddSourcePlu(mPOS.Core.Models.StockTransferItemPlu plu, decimal stockTransferDiscountRate, string articleCategoryLabel);

        /// <summary>
        /// Group totals sum the category totals, passing the domestic currency label to
        /// SumOrDefault.
        /// </summary>
        public Money GetCostWithoutVat()
            => this.ArticleCategories.SumOrDefault(i => i.GetCostWithoutVat(), this.domesticCurrencyLabel);

        public Money GetRevenueWithoutVat()
            => this.ArticleCategories.SumOrDefault(i => i.GetRevenueWithoutVat(), this.domesticCurrencyLabel);

        public Money GetRevenueWithVat()
            => this.ArticleCategories.SumOrDefault(i => i.GetRevenueWithVat(), this.domesticCurrencyLabel);
    }

}
