/*
 * Read-only collection of configured analytical groups that maps an article category label to the
 * first group, in list order, whose categories contain it. When several groups list the same
 * label, the earliest group wins.
 */
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Configuration
{
    internal class AnalyticalGroups : System.Collections.ObjectModel.ReadOnlyCollection<IAnalyticalGroup>, IAnalyticalGroups
    {
        public AnalyticalGroups(List<IAnalyticalGroup> items) : base(items)
        {
        }

        public bool TryGetGroupForArticleCategory(string articleCategoryLabel, out IAnalyticalGroup group)
        {
            group = this.Items.FirstOrDefault(i => i.ContainsArticleCategory(articleCategoryLabel));
            return group is not null;
        }
    }
}
