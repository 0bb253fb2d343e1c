/*
 * Maps article categories to and from a transfer shape that is keyed on Label and carries display
 * fields and tags. The version stamp is carried across in both directions through the versionable
 * base type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
  public class ArticleCategoryDto : VersionableObjectDto
  {
    [Key]
    public string Label { get; set; }
    public string Description { get; set; }
    public string CustomerDescription { get; set; }
    public int? CourseNumber { get; set; }
    public string Color { get; set; }
    public int? SortHint { get; set; }
    public List<string> Tags { get; set; }

    public ArticleCategory ToModel()
    {
      // Tags are turned into a set, so duplicates collapse: a list a, b, a becomes a two-element
      // set, and its enumeration order is not guaranteed afterwards. A null list stays null.
      var tags = this.Tags != null ? new HashSet<string>(this.Tags) : null;
      var articleCategory = new ArticleCategory(this.Label, this.Description)
      {
        Color = this.Color,
        CustomerDescription = this.CustomerDescription,
        CourseNumber = this.CourseNumber,
        SortHint = this.SortHint,
        Tags = tags,
      };

      articleCategory.SetVersionFrom(this);

      return articleCategory;
    }

    public static ArticleCategoryDto Create(ArticleCategory articleCategory)
    {
      if (articleCategory == null) throw new ArgumentNullException(nameof(articleCategory));

      // The version is read from the model first and applied with SetVersion after the
      // initializer, because it is set through a method rather than a property.
      var version = articleCategory.GetVersion();
      var dto = new ArticleCategoryDto
      {
        Label = articleCategory.Label,
        Description = articleCategory.Description,
        CustomerDescription = articleCategory.CustomerDescription,
        CourseNumber = articleCategory.CourseNumber,
        Color = articleCategory.Color,
        SortHint = articleCategory.SortHint,
        Tags = articleCategory.Tags?.ToList(),
      };
      dto.SetVersion(version);

      return dto;
    }
  }
}
