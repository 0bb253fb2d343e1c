/*
 * Resolves article category data from in-memory lists passed at construction. A PLU identifier
 * maps to its category label, and a category label maps to its description. Both lookups are
 * linear scans that return the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
    internal sealed class ArticleCategoryHelper : IArticleCategoryHelper
    {
        private readonly IReadOnlyCollection<ArticleCategory> articleCategories;
        private readonly IReadOnlyCollection<Plu> plus;

        public ArticleCategoryHelper(IReadOnlyCollection<ArticleCategory> articleCategories, IReadOnlyCollection<Plu> plus)
        {
            this.articleCategories = articleCategories ?? throw new ArgumentNullException(nameof(articleCategories));
            this.plus = plus ?? throw new ArgumentNullException(nameof(plus));
        }

        public bool TryGetArticleCategoryDescription(string articleCategoryLabel, out string description)
        {
            var articleCategory = this.articleCategories.FirstOrDefault(i => i.Label == articleCategoryLabel);
            description = articleCategory?.Description;
            return articleCategory is not null;
        }

        public bool TryGetArticleCategoryLabel(PluId pluId, out string label)
        {
            var code = pluId.Code;
            var stockName = pluId.StockName;
            // A PLU is matched on both code and stock name, so the same code in another stock is a
            // different PLU. A found PLU returns true even when its category label is null.
            var plu = this.plus.FirstOrDefault(i => i.Code == code && i.StockName == stockName);
            label = plu?.ArticleCategoryLabel;
            return plu is not null;
        }
    }
}
