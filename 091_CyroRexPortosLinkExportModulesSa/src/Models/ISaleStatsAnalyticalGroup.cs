/*
 * Contract for a reporting group that accepts sold PLUs by article category label, sorts them into
 * categories, and reports revenue and cost totals.
 */
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
    using CyroRex.mPOS.Core.Models;
    using CyroRex.Math;

    internal interface ISaleStatsAnalyticalGroup : IProfitCalculable
    {
        string Name { get; }

        IReadOnlyCollection<SaleStatsAnalyticalGroupArticleCategory> ArticleCategories { get; }

        bool IsEmpty();

        Money GetRevenueWithVat();

        bool TryAddSourcePlu(StockTransferItemPlu sourcePlu, decimal stockTransferDiscountRate, string articleCategoryLabel);
    }

}
