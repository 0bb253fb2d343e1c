using CyroRex.Collections.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Data.Querying
{
    /// <summary>
    /// Represents a read-only collection of entities resulting from a query for a single entity.
    /// </summary>
    /// <typeparam name="TModel">Model type.</typeparam>
    /// <remarks>
    /// Provides constructors which throws an exception if more than one entity is returned.
    /// </remarks>
    public class QuerySingleResult<TModel> :
        QueryResult<TModel> where TModel : class
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuerySingleResult{TModel}" /> class.
        /// </summary>
        /// <param name="query">Query options.</param>
        /// <param name="items">Query result items.</param>
        /// <param name="totalCount">Optional query total count.</param>
        /// <exception cref="ArgumentNullException"><paramref name="query"/> is null or <paramref name="items"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="items"/> contains more than one element.</exception>
        public QuerySingleResult(IQueryOptions<TModel> query, IEnumerable<TModel> items, long? totalCount = default) :
            this(query, items?.ToList(), totalCount)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuerySingleResult{TModel}" /> class.
        /// </summary>
        /// <param name="query">Query options.</param>
        /// <param name="item">Query result item.</param>
        public QuerySingleResult(IQueryOptions<TModel> query, TModel item) :
            this(query, new[] { item })
        {
            // Runs after the chained constructor has already built the base result from a
            // one-element array, so a null item still reaches the base before it is rejected.
            if (item == null) throw new ArgumentNullException(nameof(item));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuerySingleResult{TModel}" /> class.
        /// </summary>
        /// <param name="query">Query options.</param>
        /// <param name="items">Query result items.</param>
        /// <param name="totalCount">Optional query total count.</param>
        /// <exception cref="ArgumentNullException"><paramref name="query"/> is null or <paramref name="items"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="items"/> contains more than one element.</exception>
        public QuerySingleResult(IQueryOptions<TModel> query, IList<TModel> items, long? totalCount = default) : base(query, items, totalCount)
        {
            // The base constructor runs first, so these checks only apply once base has accepted
            // the arguments.
            if (items == null) throw new ArgumentNullException(nameof(items));
            // Zero items is allowed and represents "not found"; only two or more are rejected.
            if (items.Count > 1) throw new ArgumentException("Items contains more than one element.", nameof(items));
        }
    }
}
