/*
 * Represents an article category identified by its Label, with the resource name
 * "articleCategories" and a shared validator passed to the VersionableResource base. Equality
 * covers every property, and Tags are compared as sets. DeepClone copies the properties and builds
 * a new Tags set, then copies the version state from the source.
 */
using CyroRex.Data;
using CyroRex.Portos.Core.Validators;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.Portos.Core.Models
{
  public sealed class ArticleCategory : VersionableResource, IDeepCloneable<ArticleCategory>
  {
    private static readonly ArticleCategoryValidator validator = new ArticleCategoryValidator();

    /// <summary>
    /// Only Label and Description are set here, so the other properties keep their defaults until
    /// assigned.
    /// </summary>
    public ArticleCategory(string label, string description) : base("articleCategories", validator)
    {
      Label = label;
      Description = description;
    }

    [Key]
    public string Label { get; set; }

    public string Description { get; set; }

    public string CustomerDescription { get; set; }

    public int? CourseNumber { get; set; }

    public string Color { get; set; }

    public int? SortHint { get; set; }

    public HashSet<string> Tags { get; set; }

    /// <summary>
    /// The id is the Label, so renaming a category changes its id.
    /// </summary>
    public override string GetId() => Label;

    public override bool Equals(object obj) => obj is ArticleCategory articleCategory ? Equals(articleCategory) : false;

    public bool Equals(ArticleCategory other)
    {
      if (ReferenceEquals(this, other))
      {
        return true;
      }

      // Tags match if they are the same reference, which includes both being null, or if both are
      // non-null with the same elements in any order. A null set and an empty set are not equal.
      return other is not null &&
             Label == other.Label &&
             Description == other.Description &&
             CustomerDescription == other.CustomerDescription &&
             CourseNumber == other.CourseNumber &&
             Color == other.Color &&
             SortHint == other.SortHint &&
             (Tags == other.Tags || (Tags is not null && other.Tags is not null && Tags.SetEquals(other.Tags)));
    }

    public static bool operator ==(ArticleCategory item1, ArticleCategory item2)
    {
      if (ReferenceEquals(item1, item2))
      {
        return true;
      }

      if (item1 is null || item2 is null)
      {
        return false;
      }

      return item1.Equals(item2);
    }

    public static bool operator !=(ArticleCategory item1, ArticleCategory item2) => !(item1 == item2);

    /// <summary>
    /// Tags are left out of the hash, so categories that differ only in Tags share a hash, which
    /// still agrees with Equals.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Label, Description, CustomerDescription, CourseNumber, Color, SortHint);

    public ArticleCategory DeepClone()
    {
      // A fresh set lets tags on the clone change without touching the original.
      var tags = Tags is not null ? new HashSet<string>(Tags) : null;
      var articleCategory = new ArticleCategory(Label, Description)
      {
        Color = Color,
        CourseNumber = CourseNumber,
        CustomerDescription = CustomerDescription,
        SortHint = SortHint,
        Tags = tags
      };
      // The initializer does not set version state, so this call copies it from the source.
      articleCategory.SetVersionFrom(this);
      return articleCategory;
    }

    object IDeepCloneable.DeepClone() => DeepClone();
  }
}
