using CyroRex.DBF.Attributes;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.XLS
{
    /// <summary>
    /// One row of the article categories sheet.
    /// </summary>
    internal class ArticleCategoryXlsRow
    {
        [StringColumn("SKUPINA", 255)]
        public string Label { get; set; }

        [StringColumn("POPIS", 255, false)]
        public string Description { get; set; }

        public ArticleCategory AsArticleCategory()
        {
            // A missing description takes the label, as the groups created from products do.
            return new ArticleCategory
            {
                Label = Label,
                Description = string.IsNullOrEmpty(Description) ? Label : Description,
            };
        }

        public static ArticleCategoryXlsRow FromArticleCategory(ArticleCategory articleCategory)
        {
            return new ArticleCategoryXlsRow
            {
                Label = articleCategory.Label,
                Description = articleCategory.Description,
            };
        }
    }
}
