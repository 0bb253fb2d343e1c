/*
 * Query settings for one model type: an optional filter, optional pagination, and required sort
 * and include options. One class holds the filter as IQueryFilter<TModel>, the other as a
 * caller-chosen filter type. Both reject null sort or include options in the main constructor, and
 * the shorter constructors fill in defaults scoped to the model type. Equality and hashing cover
 * model type, filter, pagination, sort and include. The explicit interface members forward to the
 * typed Equals and Filter, casting on assignment.
 */
using System;
using CyroRex.Data;
using CyroRex.Data.Querying;

namespace CyroRex.NData
{
    public class QueryOptions<TModel> : IQueryOptions<TModel>
        where TModel : class
    {
        /// <summary>
        /// Include falls back to an IncludeOptions for typeof(TModel); the given sort options are
        /// still null-checked.
        /// </summary>
        public QueryOptions(ISortOptions sortOptions) : this(sortOptions, new IncludeOptions(typeof(TModel))) {}

        /// <summary>
        /// Likewise, sort falls back to a SortOptions for typeof(TModel).
        /// </summary>
        public QueryOptions(IIncludeOptions includeOptions) : this(new SortOptions(typeof(TModel)), includeOptions) {}
        
        public QueryOptions(ISortOptions sortOptions, IIncludeOptions includeOptions)
        {
            Sort = sortOptions ?? throw new ArgumentNullException(nameof(sortOptions));
            Include = includeOptions ?? throw new ArgumentNullException(nameof(includeOptions));
        }

        public Type ModelType => typeof(TModel);
        
        /// <summary>
        /// Settable and may stay null; a null filter takes part in Equals and GetHashCode as a null
        /// value.
        /// </summary>
        public IQueryFilter<TModel> Filter { get; set; }
        
        public Pagination? Pagination { get; set; }
        
        public ISortOptions Sort { get; }
        
        public IIncludeOptions Include { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as QueryOptions<TModel>);
        }
        
        public bool Equals(QueryOptions<TModel> other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Filter, Pagination, Sort and Include go through the static object.Equals, so two
            // nulls match; otherwise each component's own Equals decides.
            return other != null && ModelType == other.ModelType && Equals(Filter, other.Filter) &&
                Equals(Pagination, other.Pagination) && Equals(Sort, other.Sort) && Equals(Include, other.Include);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The seed and multiplier are the FNV constants; -2128831035 is 2166136261 read as
                // a signed int.
                var hash = (-2128831035 * 16777619) ^ ModelType.GetHashCode();
                // When Filter is null the lifted XOR gives a null int?, and GetValueOrDefault sets
                // hash to 0, so the running value restarts from zero before the next step. The
                // same holds for a null Pagination.
                hash = ((hash * 16777619) ^ Filter?.GetHashCode()).GetValueOrDefault();
                hash = ((hash * 16777619) ^ Pagination?.GetHashCode()).GetValueOrDefault();
                // Sort and Include cannot be null after construction, so they are hashed directly.
                hash = (hash * 16777619) ^ Sort.GetHashCode();
                
                return (hash * 16777619) ^ Include.GetHashCode();
            }
        }

        /// <summary>
        /// Each explicit Equals compares only with a QueryOptions&lt;TModel&gt;; any other
        /// implementation gives false through the as cast.
        /// </summary>
        bool IEquatable<IQueryOptions>.Equals(IQueryOptions other) => Equals(other as QueryOptions<TModel>);
        
        bool IEquatable<Data.Querying.IQueryOptions>.Equals(Data.Querying.IQueryOptions other) => Equals(other as QueryOptions<TModel>);

        bool IEquatable<CyroRex.Data.Querying.IQueryOptions<TModel>>.Equals(CyroRex.Data.Querying.IQueryOptions<TModel> other) => Equals(other as QueryOptions<TModel>);

        bool IEquatable<IQueryOptions<TModel>>.Equals(IQueryOptions<TModel> other) => Equals(other as QueryOptions<TModel>);
        
        CyroRex.Data.Querying.IQueryFilter<TModel> CyroRex.Data.Querying.IQueryOptions<TModel>.Filter
        {
            get => Filter;
            // The setter casts, so assigning a filter that is not of the Filter property's type
            // throws InvalidCastException; null passes through.
            set => Filter = (IQueryFilter<TModel>)value;
        }

        Data.Querying.IQueryFilter Data.Querying.IQueryOptions.Filter
        {
            get => Filter;
            set => Filter = (IQueryFilter<TModel>)value;
        }

        IQueryFilter IQueryOptions.Filter
        {
            get => Filter;
            set => Filter = (IQueryFilter<TModel>)value;
        }
    }
    
    /// <summary>
    /// Same settings with the filter typed as TQueryFilter, which must be an equatable
    /// IQueryFilter&lt;TModel&gt; reference type.
    /// </summary>
    public class QueryOptions<TQueryFilter, TModel> : IQueryOptions<TQueryFilter, TModel>, IEquatable<QueryOptions<TQueryFilter, TModel>>
        where TQueryFilter : class, IQueryFilter<TModel>, IEquatable<TQueryFilter>
        where TModel : class
    {
        /// <summary>
        /// The parameterless form uses the generic SortOptions&lt;TModel&gt; and
        /// IncludeOptions&lt;TModel&gt;, unlike the single-argument forms, which use the type-based
        /// classes.
        /// </summary>
        public QueryOptions() : this(new SortOptions<TModel>(), new IncludeOptions<TModel>()) { }
        
        public QueryOptions(ISortOptions sortOptions) : this(sortOptions, new IncludeOptions(typeof(TModel)))
        {
        }

        public QueryOptions(IIncludeOptions includeOptions) : this(new SortOptions(typeof(TModel)), includeOptions)
        {
        }

        public QueryOptions(ISortOptions sortOptions, IIncludeOptions includeOptions)
        {
            Sort = sortOptions ?? throw new ArgumentNullException(nameof(sortOptions));
            Include = includeOptions ?? throw new ArgumentNullException(nameof(includeOptions));
        }

        public Type ModelType => typeof(TModel);

        public TQueryFilter Filter { get; set; }

        public Pagination? Pagination { get; set; }

        public ISortOptions Sort { get; }

        public IIncludeOptions Include { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as QueryOptions<TQueryFilter, TModel>);
        }

        public bool Equals(QueryOptions<TQueryFilter, TModel> other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return other != null && ModelType == other.ModelType && Equals(Filter, other.Filter) &&
                   Equals(Pagination, other.Pagination) && Equals(Sort, other.Sort) && Equals(Include, other.Include);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = (-2128831035 * 16777619) ^ ModelType.GetHashCode();
                // Same hashing as the single-type class, including the restart from 0 when Filter
                // or Pagination is null.
                hash = ((hash * 16777619) ^ Filter?.GetHashCode()).GetValueOrDefault();
                hash = ((hash * 16777619) ^ Pagination?.GetHashCode()).GetValueOrDefault();
                hash = (hash * 16777619) ^ Sort.GetHashCode();
                
                return (hash * 16777619) ^ Include.GetHashCode();
            }
        }
        
        /// <summary>
        /// Every explicit Equals forward accepts only this exact generic class, so a
        /// QueryOptions&lt;TModel&gt; with equal settings compares unequal.
        /// </summary>
        bool IEquatable<Data.Querying.IQueryOptions>.Equals(Data.Querying.IQueryOptions other) => Equals(other as QueryOptions<TQueryFilter, TModel>);

        bool IEquatable<Data.Querying.IQueryOptions<TModel>>.Equals(Data.Querying.IQueryOptions<TModel> other) => Equals(other as QueryOptions<TQueryFilter, TModel>);

        bool IEquatable<IQueryOptions<TModel>>.Equals(IQueryOptions<TModel> other) => Equals(other as QueryOptions<TQueryFilter, TModel>);

        bool IEquatable<IQueryOptions>.Equals(IQueryOptions other) => Equals(other as QueryOptions<TQueryFilter, TModel>);
        
        bool IEquatable<CyroRex.Data.Querying.IQueryOptions<TQueryFilter, TModel>>.Equals(CyroRex.Data.Querying.IQueryOptions<TQueryFilter, TModel> other) => Equals(other as QueryOptions<TQueryFilter, TModel>);

        bool IEquatable<IQueryOptions<TQueryFilter, TModel>>.Equals(IQueryOptions<TQueryFilter, TModel> other) => Equals(other as QueryOptions<TQueryFilter, TModel>);

        CyroRex.Data.Querying.IQueryFilter<TModel> CyroRex.Data.Querying.IQueryOptions<TModel>.Filter
        {
            get => Filter;
            // Assigning a filter that is not a TQueryFilter throws InvalidCastException; null
            // passes through.
            set => Filter = (TQueryFilter)value;
        }
        
        Data.Querying.IQueryFilter Data.Querying.IQueryOptions.Filter
        {
            get => Filter;
            set => Filter = (TQueryFilter)value;
        }

        IQueryFilter<TModel> IQueryOptions<TModel>.Filter
        {
            get => Filter;
            set => Filter = (TQueryFilter)value;
        }

        IQueryFilter IQueryOptions.Filter
        {
            get => Filter;
            set => Filter = (TQueryFilter)value;
        }
    }
}
