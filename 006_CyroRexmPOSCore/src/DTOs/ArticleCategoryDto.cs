/*
 * Maps an article category between its model and a transfer object that also carries a version
 * through VersionableObjectDto. ToModel sets the label, color, description and course number and
 * copies the version between BeginInit and EndInit. Create reads the model's version first and
 * applies it once the new object has been built.
 */
using System;
using System.ComponentModel.DataAnnotations;

using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class ArticleCategoryDto : VersionableObjectDto
    {
        /// <summary>
        /// Marked as the data-annotation key, so the label serves as the category's identity.
        /// </summary>
        [Key]
        public string Label { get; set; }

        public string Description { get; set; }

        public int? CourseNumber { get; set; }

        public string Color { get; set; }

        public ArticleCategory ToModel()
        {
            var articleCategory = new ArticleCategory();
            articleCategory.BeginInit();

            articleCategory.Label = this.Label;
            articleCategory.Color = this.Color;
            articleCategory.Description = this.Description;
            articleCategory.CourseNumber = this.CourseNumber;
            articleCategory.SetVersionFrom(this);

            articleCategory.EndInit();

            return articleCategory;
        }

        public static ArticleCategoryDto Create(ArticleCategory articleCategory)
        {
            if (articleCategory == null)
                throw new ArgumentNullException(nameof(articleCategory));

            var version = articleCategory.GetVersion();
            var dto = new ArticleCategoryDto()
            {
                Label = articleCategory.Label,
                Description = articleCategory.Description,
                CourseNumber = articleCategory.CourseNumber,
                Color = articleCategory.Color
            };
            // The version is not set in the initializer, so it is applied through SetVersion after
            // the object exists.
            dto.SetVersion(version);

            return dto;
        }
    }
}
