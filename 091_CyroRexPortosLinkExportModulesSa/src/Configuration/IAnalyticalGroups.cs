/*
 * Collection of analytical groups that can look up the group owning a given article category
 * label.
 */
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Configuration
{
    internal interface IAnalyticalGroups : IReadOnlyCollection<IAnalyticalGroup>
    {
        bool TryGetGroupForArticleCategory(string articleCategoryLabel, out IAnalyticalGroup group);
    }
}
