using CyroRex.DBF.Attributes;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.DBF
{
    /// <summary>
    /// An article category: its short label and its name.
    /// </summary>
    internal class ArticleCategoryDbfRow
    {
        [StringColumn("SKR", 12)]
        public string Label { get; set; }

        [StringColumn("NAZ", 40, false)]
        public string Description { get; set; }

        /// <summary>
        /// A blank name falls back to the trimmed label. Import trims the values, but export writes
        /// them back as stored.
        /// </summary>
        public ArticleCategory AsArticleCategory() => new ArticleCategory
        {
            Label = Label?.Trim(),
            Description = string.IsNullOrWhiteSpace(Description) ? Label?.Trim() : Description.Trim(),
        };

        public static ArticleCategoryDbfRow FromArticleCategory(ArticleCategory articleCategory) => new ArticleCategoryDbfRow
        {
            Label = articleCategory.Label,
            Description = articleCategory.Description,
        };
    }
}
