using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.NData.Providers;
using CyroRex.Reflection;

namespace CyroRex.mPOS.Core.Models.Queries
{
	/// <summary>
	/// An 
	/// <see cref="ArticleCategory"/>
	/// query filter.
	/// </summary>
	[ExcludeFromCodeCoverage]
	[DebuggerDisplay("({GetHashCode(),h})")]
	public class ArticleCategoryQueryFilter : QueryFilter<ArticleCategory>, IEquatable<ArticleCategoryQueryFilter>
	{
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="ArticleCategoryQueryFilter"/>
		/// class.
		/// </summary>
		public ArticleCategoryQueryFilter()
			: this(new NoOpQueryModelFilterOperationProvider())
		{
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="ArticleCategoryQueryFilter"/>
		/// class.
		/// </summary>
		/// <param name="operationProvider">
		/// The converter between query model filter and domain.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Argument <paramref name="operationProvider"/> is <c>null</c>.
		/// </exception>
		public ArticleCategoryQueryFilter(IQueryModelFilterOperationProvider operationProvider)
			: base(operationProvider)
		{
			// Each member filter is registered under the given name, and that name must match the
			// ArticleCategory property the selector reads.
			Color = GetFilterFor<string>("Color", x => x.Color);
			CourseNumber = GetFilterFor<int?>("CourseNumber", x => x.CourseNumber);
			Label = GetFilterFor<string>("Label", x => x.Label);
		}

		public IQueryModelMemberFilter<ArticleCategory, string> Color { get; }
		public IQueryModelMemberFilter<ArticleCategory, int?> CourseNumber { get; }
		public IQueryModelMemberFilter<ArticleCategory, string> Label { get; }

		#region Equality members to compare by value

		/// <summary>
		/// ArticleCategoryQueryFilter compares by value: two filters are equal when each member
		/// filter is equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			return Equals(obj as ArticleCategoryQueryFilter);
		}

		/// <summary>
		/// Any other QueryFilter&lt;ArticleCategory&gt; subtype fails the cast and so compares
		/// unequal.
		/// </summary>
		public override bool Equals(QueryFilter<ArticleCategory> other)
		{
			return Equals(other as ArticleCategoryQueryFilter);
		}

		/// <summary>
		/// The member order here must match the order in GetHashCode, so that equal filters hash
		/// alike.
		/// </summary>
		public bool Equals(ArticleCategoryQueryFilter other)
		{
			// by convention, this is always false
			if (ReferenceEquals(other, null))
			{
				return false;
			}

			// Same instance, so there is no need to compare the members.
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return Equals(Color, other.Color)
				&& Equals(CourseNumber, other.CourseNumber)
				&& Equals(Label, other.Label)
				;
		}

		/// <summary>
		/// The hash must change whenever Equals would change, so every member compared in Equals is
		/// also folded in here.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				// The FNV offset basis does not fit in an int, so the cast inside unchecked wraps
				// it to -2128831035.
				int hashCode = (int)2166136261;

				// Each step multiplies by the FNV prime and then XORs in the member hash. Overflow
				// wraps silently because of the unchecked block.
				hashCode = hashCode * 16777619
					^ Color?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ CourseNumber?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ Label?.GetHashCode() ?? 0;

				return hashCode;
			}
		}

		#endregion
	}

	/// <summary>
	/// An 
	/// <see cref="ArticleCategory"/>
	/// query.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class ArticleCategoryQuery : CyroRex.NData.QueryOptions<ArticleCategoryQueryFilter, ArticleCategory>
	{
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="ArticleCategoryQuery"/>
		/// class.
		/// </summary>
		public ArticleCategoryQuery()
			: this(new SortOptions<ArticleCategory>(), new IncludeOptions<ArticleCategory>())
		{
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="ArticleCategoryQuery"/>
		/// class.
		/// </summary>
		/// <param name="sort">
		/// The sort options.
		/// </param>
		/// <param name="include">
		/// The include options.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Argument <paramref name="sort"/> is <c>null</c>.
		/// <para>-or-</para>
		/// Argument <paramref name="include"/> is <c>null</c>.
		/// </exception>
		public ArticleCategoryQuery(ISortOptions sort, IIncludeOptions include)
			: base(sort, include)
		{
			// Filter always starts as a fresh filter built with the no-op operation provider,
			// whatever sort and include options are passed.
			Filter = new ArticleCategoryQueryFilter();
		}
	}
}
