using Ganss.Excel;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Plus.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Services.Xls.Models;

/// <summary>
/// One row of the article categories sheet; blank cells leave the category's values as they are.
/// </summary>
internal sealed class ArticleCategoryXlsRow : IPartialArticleCategory
{
    [Column("SKUPINA")]
    public string Label { get; set; } = "";

    [Column("POPIS")]
    public string? Description { get; set; }

    [Column("CHOD")]
    public int? CourseNumber { get; set; }

    [Column("FARBA")]
    public string? Color { get; set; }

    /// <summary>
    /// The label is copied even when blank; other blank cells change nothing. Returns true when any
    /// value changed.
    /// </summary>
    public bool BindTo(ArticleCategory model)
    {
        if (model is null) throw new ArgumentNullException(nameof(model));

        var result = false;
        if (model.Label != Label)
        {
            model.Label = Label;
            result = true;
        }

        // A category with no description of its own takes its label.
        var description = string.IsNullOrEmpty(Description) && string.IsNullOrEmpty(model.Description) ? Label : Description;
        // For example, a row with label "Drinks" and no description sets the description to
        // "Drinks" on a category whose description is empty. If the category already has a
        // description, it stays.
        if (!string.IsNullOrEmpty(description) && model.Description != description)
        {
            model.Description = description;
            result = true;
        }

        if (CourseNumber.HasValue && model.CourseNumber != CourseNumber)
        {
            model.CourseNumber = CourseNumber;
            result = true;
        }

        if (!string.IsNullOrEmpty(Color) && model.Color != Color)
        {
            model.Color = Color;
            result = true;
        }

        return result;
    }

    public static ArticleCategoryXlsRow FromArticleCategory(ArticleCategory articleCategory) => new()
    {
        Label = articleCategory.Label,
        Description = articleCategory.Description,
        CourseNumber = articleCategory.CourseNumber,
        Color = articleCategory.Color,
    };
}
