/*
 * Represents one analytical group in the sale statistics. It sorts incoming stock-transfer PLUs
 * into per-article-category buckets, creating a bucket the first time a label that belongs to the
 * wrapped group is seen. The bucket list and the currency label are state inherited from the base
 * class.
 */
namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
	using CyroRex.mPOS.Core.Models;
	using CyroRex.Portos.Link.ExportModules.SaleStats.Configuration;
	using System;
	using System.Linq;

	internal sealed class SaleStatsAnalyticalGroup : SaleStatsAnalyticalGroupBase
	{
		/// <summary>
		/// Supplies the group's name and the set of article-category labels this group accepts.
		/// </summary>
		private readonly IAnalyticalGroup group;
		private readonly IArticleCategoryHelper articleCategoryHelper;

		public SaleStatsAnalyticalGroup(IAnalyticalGroup group, IArticleCategoryHelper articleCategoryHelper, string domesticCurrencyLabel) : base(domesticCurrencyLabel)
		{
			this.group = group ?? throw new ArgumentNullException(nameof(group));
			this.articleCategoryHelper = articleCategoryHelper ?? throw new ArgumentNullException(nameof(articleCategoryHelper));
		}

		public override string Name => this.group.Name;

		/// <summary>
		/// Returns false and adds nothing when the label is not one of the wrapped group's
		/// categories. Otherwise the PLU is accumulated into the matching bucket and the method
		/// returns true.
		/// </summary>
		public override bool TryAddSourcePlu(StockTransferItemPlu plu, decimal stockTransferDiscountRate, string articleCategoryLabel)
		{
			if (plu is null)
				throw new ArgumentNullException(nameof(plu));

			// SingleOrDefault throws if two buckets share this label. This method adds a bucket
			// only when none matches, so it never creates such a duplicate itself.
			SaleStatsAnalyticalGroupArticleCategory articleCategory = this.articleCategories.SingleOrDefault(i => i.Label == articleCategoryLabel);
			if (articleCategory is null)
			{
				if (!this.group.ArticleCategories.Contains(articleCategoryLabel))
				{
					return false;
				}

				// When no description is found, the label itself becomes the description, so every
				// bucket has display text.
				if (!this.articleCategoryHelper.TryGetArticleCategoryDescription(articleCategoryLabel, out string description))
				{
					description = articleCategoryLabel;
				}

				articleCategory = new SaleStatsAnalyticalGroupArticleCategory(articleCategoryLabel, description, this.domesticCurrencyLabel);
				this.articleCategories.Add(articleCategory);
			}

			articleCategory.AddSourcePlu(plu, stockTransferDiscountRate);

			return true;
		}
	}
}
