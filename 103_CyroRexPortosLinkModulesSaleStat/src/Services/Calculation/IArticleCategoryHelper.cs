/*
 * Resolves PLUs to article category labels and labels to categories. The default method converts a
 * PLU to its PluId and delegates, giving SaleStats the first step of its two-step lookup.
 */
using CyroRex.Portos.Core.Models;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.Link.Modules.SaleStats.Services.Calculation;

internal interface IArticleCategoryHelper
{
    bool TryGetArticleCategoryLabel(PluId pluId, [NotNullWhen(true)] out string? articleCategoryLabel);

    bool TryGetArticleCategory(string articleCategoryLabel, [NotNullWhen(true)] out ArticleCategory? articleCategory);

    public bool TryGetArticleCategoryLabel(StockTransferItemPlu plu, [NotNullWhen(true)] out string? articleCategoryLabel)
    {
        if (plu is null)
        {
            throw new ArgumentNullException(nameof(plu));
        }

        var pluId = plu.GetPluId();
        return TryGetArticleCategoryLabel(pluId, out articleCategoryLabel);
    }
}
