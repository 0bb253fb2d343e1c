/*
 * One analytical group of the statistics. It owns article categories keyed by label, creates a
 * category on the first PLU for that label, and forwards each PLU to it. Revenue and cost are
 * recomputed on each call by summing the categories' values in the domestic currency. The same
 * figures feed the profit extensions through IProfitCalculable.
 */
using CyroRex.Portos.Core;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal sealed class SaleStatsAnalyticalGroup : ISaleStatsAnalyticalGroup, IReadOnlySaleStatsAnalyticalGroup, IProfitCalculable
{
    private readonly string domesticCurrencyLabel;

    private readonly List<SaleStatsAnalyticalGroupArticleCategory> articleCategories;

    public SaleStatsAnalyticalGroup(string name, string domesticCurrencyLabel)
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            throw new ArgumentException("'name' cannot be null or whitespace.", nameof(name));
        }

        Name = name;

        if (string.IsNullOrWhiteSpace(domesticCurrencyLabel))
        {
            throw new ArgumentException("'domesticCurrencyLabel' cannot be null or whitespace", nameof(domesticCurrencyLabel));
        }

        this.domesticCurrencyLabel = domesticCurrencyLabel;
        articleCategories = new List<SaleStatsAnalyticalGroupArticleCategory>();
    }


    public string Name { get; }

    public IReadOnlyCollection<IReadOnlySaleStatsAnalyticalGroupArticleCategory> ArticleCategories => articleCategories;


    /// <summary>
    /// Uses the category's own Label and Description as the grouping key and display text.
    /// </summary>
    public bool TryAddSourcePlu(StockTransferItemPlu plu, DiscountRate stockTransferDiscountRate, ArticleCategory articleCategory)
    {
        return TryAddSourcePlu(plu, stockTransferDiscountRate, articleCategory.Label, articleCategory.Description);
    }

    public bool TryAddSourcePlu(StockTransferItemPlu plu, DiscountRate stockTransferDiscountRate, string articleCategoryLabel, string articleCategoryDescription)
    {
        if (plu == null)
        {
            throw new ArgumentNullException(nameof(plu));
        }

        // Labels are unique in the list because a category is only added when none with that label
        // exists. SingleOrDefault would throw if two ever shared a label.
        var articleCategory = articleCategories.SingleOrDefault(i => i.Label == articleCategoryLabel);

        if (articleCategory is null)
        {
            articleCategory = new SaleStatsAnalyticalGroupArticleCategory(articleCategoryLabel, articleCategoryDescription, domesticCurrencyLabel);
            articleCategories.Add(articleCategory);
        }

        articleCategory.AddSourcePlu(plu, stockTransferDiscountRate);
        // Returns true on every path that does not throw.
        return true;
    }

    public bool IsEmpty()
    {
        // All returns true for an empty sequence, so a group with no categories also counts as
        // empty.
        return ArticleCategories.All(i => i.IsEmpty());
    }

    public Price GetCostWithoutVat()
    {
        var items = ArticleCategories.Select(i => i.GetCostWithoutVat());
        // Sums through SumOrCreateDefault with domesticCurrencyLabel; the two revenue getters
        // below follow the same pattern.
        return items.SumOrCreateDefault(domesticCurrencyLabel);
    }

    public Price GetRevenueWithoutVat()
    {
        var items = ArticleCategories.Select(i => i.GetRevenueWithoutVat());
        return items.SumOrCreateDefault(domesticCurrencyLabel);
    }

    public Price GetRevenueWithVat()
    {
        var items = ArticleCategories.Select(i => i.GetRevenueWithVat());
        return items.SumOrCreateDefault(domesticCurrencyLabel);
    }
}
