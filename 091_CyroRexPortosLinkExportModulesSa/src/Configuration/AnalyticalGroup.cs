/*
 * Holds one configured analytical group: a name and the article category labels it covers. A group
 * whose category list was never set (null) is treated as empty by both the membership test and
 * ToString, rather than failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Configuration
{
    internal class AnalyticalGroup : IAnalyticalGroup
    {
        public string Name { get; set; }

        public List<string> ArticleCategories { get; set; }

        IReadOnlyList<string> IAnalyticalGroup.ArticleCategories
        {
            get => this.ArticleCategories;
        }

        public bool ContainsArticleCategory(string articleCategoryLabel)
            => this.ArticleCategories?.Contains(articleCategoryLabel) ?? false;

        public override string ToString() 
            => this.Name + ": " + string.Join(",", this.ArticleCategories ?? Enumerable.Empty<string>());
    }
}
