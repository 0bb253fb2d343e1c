/*
 * Models an article category keyed by its label, with a description, an optional course number and
 * a color, versioned through VersionableModel with the label as identity. Equality and hashing
 * cover those four values but not the version. The deep copy carries the values plus the version.
 */
using CyroRex.Data;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Validators;
using System;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class ArticleCategory : VersionableModel<String>, IDeepCloneable<ArticleCategory>
	{
		#region Constructors

		public ArticleCategory()
			: base(validator)
		{
		}

		#endregion Constructors

		#region Public

		#region Properties

		/// <summary>
		/// Label is both the key and the value GetId returns, so changing it changes the category's
		/// identity.
		/// </summary>
		[Key]
		public String Label
		{
			get { return label; }
			set { SetValue(ref label, value); }
		}

		public String Description
		{
			get { return description; }
			set { SetValue(ref description, value); }
		}

		public Int32? CourseNumber
		{
			get { return courseNumber; }
			set { SetValue(ref courseNumber, value); }
		}

		public String Color
		{
			get { return color; }
			set { base.SetValue(ref color, value); }
		}

		#endregion Properties

		#region VersionableModel

		public override String GetId() => Label;

		#endregion VersionableModel

		#region Operations

		#region Overrides

		public override Boolean Equals(Object obj)
		{
			return Equals(obj as ArticleCategory);
		}

		#endregion Overrides

		#region IEquatable

		public Boolean Equals(ArticleCategory other)
		{
			if (ReferenceEquals(this, other))
				return true;

			// Compares through the properties; the nullable CourseNumber matches when both are
			// null or both hold the same number, and the version plays no part, so a category and
			// its clone compare equal.
			return other != null &&
					this.Label == other.Label &&
					this.Description == other.Description &&
					this.CourseNumber == other.CourseNumber &&
					this.Color == other.Color;
		}

		public static Boolean operator ==(ArticleCategory item1, ArticleCategory item2)
		{
			if (ReferenceEquals(item1, item2))
				return true;
			if (((Object)item1 == null) || ((Object)item2 == null))
				return false;

			return item1.Equals(item2);
		}

		public static Boolean operator !=(ArticleCategory item1, ArticleCategory item2)
		{
			return !(item1 == item2);
		}

		public override Int32 GetHashCode()
		{
			unchecked // Overflow is okay, just wrap around
			{
				int hash = (int)2166136261;
				hash = ((hash * 16777619) ^ Label?.GetHashCode()) ?? 0;
				hash = ((hash * 16777619) ^ Description?.GetHashCode()) ?? 0;
				// CourseNumber?.GetHashCode() is null when no course number is set, which resets
				// the running hash to 0 through ?? 0.
				hash = ((hash * 16777619) ^ CourseNumber?.GetHashCode()) ?? 0;
				hash = ((hash * 16777619) ^ Color?.GetHashCode()) ?? 0;
				return hash;
			}
		}

		#endregion IEquatable

		public ArticleCategory DeepClone()
        {
			var clone = new ArticleCategory
			{
				label = this.label,
				color = this.color,
				description = this.description,
				courseNumber = this.courseNumber
			};
			// The initializer only copies the four fields; this call carries the version across so
			// the clone keeps the original's version.
			clone.SetVersionFrom(this);
			return clone;
		}

		#endregion Operations

		#endregion Public

		#region Private

		private static readonly ArticleCategoryValidator validator = new ArticleCategoryValidator();

		private String label;
		private String description;
		private Int32? courseNumber;

		private String color;

		#region IDeepCloneable

		Object IDeepCloneable.DeepClone() => this.DeepClone();

		#endregion IDeepCloneable

		#endregion Private
	}
}
