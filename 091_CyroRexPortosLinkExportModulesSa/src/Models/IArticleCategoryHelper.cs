/*
 * Lookups from a PLU to its article category label and from a label to its description.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
    internal interface IArticleCategoryHelper
    {
        bool TryGetArticleCategoryLabel(PluId pluId, out string label);

        bool TryGetArticleCategoryDescription(string articleCategoryLabel, out string description);
    }

}
