using CyroRex.Portos.Core.Models;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.Link.Modules.SaleStats.Services.Calculation;

/// <summary>
/// Finds the article category of a PLU and a category by its label, in the lists it is given.
/// </summary>
internal sealed class ArticleCategoryHelper : IArticleCategoryHelper
{
    private readonly IReadOnlyCollection<ArticleCategory> articleCategories;
    private readonly IReadOnlyCollection<Plu> plus;

    public ArticleCategoryHelper(IReadOnlyCollection<ArticleCategory> articleCategories, IReadOnlyCollection<Plu> plus)
    {
        this.articleCategories = articleCategories ?? throw new ArgumentNullException(nameof(articleCategories));
        this.plus = plus ?? throw new ArgumentNullException(nameof(plus));
    }

    public bool TryGetArticleCategoryLabel(PluId pluId, [NotNullWhen(true)] out string? articleCategoryLabel)
    {
        // A PLU is identified by code and stock name together, and the first match wins. A PLU
        // that is found but has no category label also returns false.
        var plu = plus.FirstOrDefault(i => i.Code == pluId.Code && i.StockName == pluId.StockName);
        articleCategoryLabel = plu?.ArticleCategoryLabel;
        return articleCategoryLabel is not null;
    }

    public bool TryGetArticleCategory(string articleCategoryLabel, [NotNullWhen(true)] out ArticleCategory? articleCategory)
    {
        // Labels are compared with ordinal, case-sensitive equality, and the first category with
        // that label wins.
        articleCategory = articleCategories.FirstOrDefault(i => i.Label == articleCategoryLabel);
        return articleCategory is not null;
    }
}
