/*
 * Read-only view of one analytical group: its name, its category labels and a label membership
 * test.
 */
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Configuration
{
    internal interface IAnalyticalGroup
    {
        string Name { get; }

        IReadOnlyList<string> ArticleCategories { get; }

        bool ContainsArticleCategory(string articleCategoryLabel);
    }


}
