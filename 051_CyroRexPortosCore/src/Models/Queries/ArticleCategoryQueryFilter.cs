/*
 * Describes which ArticleCategory members a query can filter on, Color, CourseNumber and Label,
 * and gives the whole set value equality. The constructor asks the base QueryFilter for one member
 * filter per property, keyed by the property's own name with a selector for the matching member.
 * All Equals overloads funnel into the typed Equals, which compares those filters pairwise, and
 * GetHashCode mixes the same three in the same order.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;
using System;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class ArticleCategoryQueryFilter : QueryFilter<ArticleCategory>, IEquatable<ArticleCategoryQueryFilter>
    {
        #region Constructor

        /// <summary>
        /// Without a provider from the caller, a NoOpQueryModelFilterOperationProvider is supplied
        /// to the main constructor.
        /// </summary>
        public ArticleCategoryQueryFilter()
            : this(new NoOpQueryModelFilterOperationProvider())
        { }

        public ArticleCategoryQueryFilter(IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            Color = GetFilterFor(nameof(Color), x => x.Color);
            CourseNumber = GetFilterFor(nameof(CourseNumber), x => x.CourseNumber);
            Label = GetFilterFor(nameof(Label), x => x.Label);
        }

        #endregion

        #region Public properties

        public IQueryModelMemberFilter<ArticleCategory, string> Color { get; }

        public IQueryModelMemberFilter<ArticleCategory, int?> CourseNumber { get; }

        public IQueryModelMemberFilter<ArticleCategory, string> Label { get; }

        #endregion

        #region Base overrides

        /// <summary>
        /// Both overrides route through the typed Equals via 'as', so null or a filter of any other
        /// type compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as ArticleCategoryQueryFilter);

        public override bool Equals(QueryFilter<ArticleCategory> other) => Equals(other as ArticleCategoryQueryFilter);

        public bool Equals(ArticleCategoryQueryFilter other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;

            return Equals(Color, other.Color) &&
                Equals(CourseNumber, other.CourseNumber) &&
                Equals(Label, other.Label);
        }

        public override int GetHashCode()
        {
            // unchecked lets both the cast of the starting constant and the repeated
            // multiplications wrap instead of throwing on overflow.
            unchecked
            {
                int hash = (int)2166136261;
                hash = hash * 16777619 ^ Color?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ CourseNumber?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ Label?.GetHashCode() ?? 0;

                return hash;
            }
        }

        #endregion
    }
}
