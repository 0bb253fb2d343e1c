using CyroRex.DBF.Attributes;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.Infrastructure.Resources;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.XLS
{
    /// <summary>
    /// One row of the article categories sheet.
    /// </summary>
    internal class ArticleCategoryXlsRow
    {
        [StringColumn("SKUPINA", Constants.MaxOleDbColumnContentLength)]
        public string Label { get; set; }

        [StringColumn("POPIS", Constants.MaxOleDbColumnContentLength, false)]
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
