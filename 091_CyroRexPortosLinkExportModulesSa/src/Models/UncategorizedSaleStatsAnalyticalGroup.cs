/*
 * Fallback group that accepts every PLU, filing it into a category entry keyed by the given label.
 * The entry is created on first use, and the label also serves as its description.
 */
using System;
using System.Linq;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
    internal sealed class UncategorizedSaleStatsAnalyticalGroup : SaleStatsAnalyticalGroupBase
    {
        public UncategorizedSaleStatsAnalyticalGroup(string name, string domesticCurrencyLabel)
            : base(domesticCurrencyLabel)
        {
            this.Name = name;
        }

        public override string Name { get; }

        public override bool TryAddSourcePlu(mPOS.Core.Models.StockTransferItemPlu plu, decimal stockTransferDiscountRate, string articleCategoryLabel)
        {
            if (plu is null)
            {
                throw new ArgumentNullException(nameof(plu));
            }

            // A null or empty label is replaced with a fixed unknown-category label, which also
            // satisfies the category constructor's non-empty checks.
            if (string.IsNullOrEmpty(articleCategoryLabel))
            {
                articleCategoryLabel = "(Neznáme)";
            }

            // Entries are added only here, after this lookup fails, so labels stay unique and
            // SingleOrDefault cannot find two.
            var existingArticleCategory = this.articleCategories.SingleOrDefault(i => i.Label == articleCategoryLabel);

            if (existingArticleCategory is null)
            {
                existingArticleCategory = new SaleStatsAnalyticalGroupArticleCategory(articleCategoryLabel, articleCategoryLabel, this.domesticCurrencyLabel);
                this.articleCategories.Add(existingArticleCategory);
            }

            existingArticleCategory.AddSourcePlu(plu, stockTransferDiscountRate);
            return true;
        }
    }

}
