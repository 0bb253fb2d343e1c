using System;
using CyroRex.Data.Querying.Internals;

namespace CyroRex.Data.Querying
{
    /// <summary>
    /// Represents immutable and comparable query options.
    /// </summary>
    /// <typeparam name="TQueryFilter">Filter model type.</typeparam>
    /// <typeparam name="TModel">Model type.</typeparam>
    public class QueryOptions<TQueryFilter, TModel> :
        IQueryOptions<TQueryFilter, TModel>,
        IEquatable<QueryOptions<TQueryFilter, TModel>>
        where TQueryFilter : class, IQueryFilter<TModel>, IEquatable<TQueryFilter>
        where TModel : class
    {

        #region Constructors
        /// <summary>
        /// Empty sort and include collections are created for the model type, so Sort and Include
        /// are never null.
        /// </summary>
        public QueryOptions() : this(new SortOptions<TModel>(), new IncludeOptions<TModel>()) { }
        public QueryOptions(SortOptions<TModel> sortOpts) :
            this(sortOpts, new IncludeOptions<TModel>())
        { }
        public QueryOptions(IncludeOptions<TModel> includeOpts) :
            this(new SortOptions<TModel>(), includeOpts)
        { }
        public QueryOptions(SortOptions<TModel> sortOpts, IncludeOptions<TModel> includeOpts)
        {
            // Null is rejected here because Equals and GetHashCode dereference Sort and Include
            // without null checks.
            Sort = sortOpts ?? throw new ArgumentNullException(nameof(sortOpts));
            Include = includeOpts ?? throw new ArgumentNullException(nameof(includeOpts));
        }
        #endregion

        /// <summary>
        /// Fixed to TModel at construction; equality compares it, so options over different models
        /// never compare equal.
        /// </summary>
        public Type ModelType { get; } = typeof(TModel);

        /// <summary>
        /// Gets or set filter criteria.
        /// </summary>
        public TQueryFilter Filter { get; set; }

        /// <summary>
        /// The cast throws InvalidCastException when the value is not a TQueryFilter; a null value
        /// is stored as null.
        /// </summary>
        IQueryFilter IQueryOptions.Filter
        {
            get => Filter;
            set => Filter = (TQueryFilter)value;
        }

        /// <summary>
        /// Same cast rule as the non-generic Filter accessor: a non-TQueryFilter value throws, null
        /// passes through.
        /// </summary>
        IQueryFilter<TModel> IQueryOptions<TModel>.Filter
        {
            get => Filter;
            set => Filter = (TQueryFilter)value;
        }

        /// <summary>
        /// Gets or sets pagination options.
        /// </summary>
        public Pagination? Pagination { get; set; }

        /// <summary>
        /// Gets sort options.
        /// </summary>
        public SortOptions<TModel> Sort { get; }

        ISortOptions IQueryOptions.Sort => Sort;

        /// <summary>
        /// Gets include options.
        /// </summary>
        public IncludeOptions<TModel> Include { get; }

        IIncludeOptions IQueryOptions.Include => Include;

        #region IEquatable
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns><c>true</c> if the specified Object is equal to the current Object; otherwise, false.</returns>
        public override bool Equals(object obj) => Equals(obj as IQueryOptions);

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns><c>true</c> if the current object is equal to the other parameter; otherwise, false.</returns>
        public bool Equals(QueryOptions<TQueryFilter, TModel> other) => Equals((IQueryOptions)other);

        bool IEquatable<IQueryOptions>.Equals(IQueryOptions other) => Equals(other);

        bool IEquatable<IQueryOptions<TModel>>.Equals(IQueryOptions<TModel> other) => Equals((IQueryOptions)other);

        bool IEquatable<IQueryOptions<TQueryFilter, TModel>>.Equals(IQueryOptions<TQueryFilter, TModel> other) => Equals((IQueryOptions)other);

        /// <summary>
        /// All the public and explicit Equals overloads funnel here, so any IQueryOptions with
        /// matching parts compares equal regardless of its concrete class.
        /// </summary>
        private bool Equals(IQueryOptions other)
        {
            if (ReferenceEquals(this, other)) return true;

            // Filter and Pagination go through object.Equals, so two null filters or two missing
            // paginations count as equal.
            return
                other != null &&
                ModelType == other.ModelType &&
                Equals(Filter, other.Filter) &&
                Equals(Pagination, other.Pagination) &&
                Equals(Sort, other.Sort) &&
                Equals(Include, other.Include);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            // FNV-style mixing: start from the offset basis 2166136261 and for each field multiply
            // by the prime 16777619, then XOR; unchecked lets the multiplication wrap.
            unchecked
            {
                var hash = (int)2166136261;
                hash = (hash * 16777619) ^ ModelType.GetHashCode();
                // The ?? binds looser than ^, so a null Filter makes the whole expression null and
                // resets hash to 0 rather than only dropping this term.
                hash = (hash * 16777619) ^ Filter?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Pagination?.GetHashCode() ?? 0;
                // Sort and Include are non-null by construction, so no null guard is needed here.
                hash = (hash * 16777619) ^ Sort.GetHashCode();
                hash = (hash * 16777619) ^ Include.GetHashCode();
                return hash;
            }
        }
        #endregion

        /// <summary>
        /// Convert an instance of <see cref="QueryOptions{TQueryFilter,TModel}"/> into an instance of <see cref="CountOptions{TQueryFilter,TModel}"/>.
        /// </summary>
        /// <param name="opts">Query options.</param>
        /// <returns>Count options.</returns>
        public static explicit operator CountOptions<TQueryFilter, TModel>(QueryOptions<TQueryFilter, TModel> opts)
        {
            // Only Filter and Pagination carry over; sort and include settings do not affect a
            // count.
            if (opts == null) throw new ArgumentNullException(nameof(opts));
            return new CountOptions<TQueryFilter, TModel> { Filter = opts.Filter, Pagination = opts.Pagination };
        }
    }
}
