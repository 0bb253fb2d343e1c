/*
 * Declares a query result carrying the model type, item count, an optional total, the items and
 * the options that produced them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CyroRex.Data.Querying
{
    public interface IQueryResult : IEnumerable
    {
        Type ModelType { get; }

        long Count { get; }

        long? TotalCount { get; }

        IReadOnlyList<object> Items { get; }

        IQueryOptions Query { get; }
    }

    public interface IQueryResult<TModel>
        : IQueryResult
        , IEnumerable
        , IEnumerable<TModel> 
        where TModel : class
    {
        /// <summary>
        /// Hides the object list with a typed one, so typed callers get TModel items without
        /// casting.
        /// </summary>
        new IReadOnlyList<TModel> Items { get; }

        new IQueryOptions<TModel> Query { get; }
    }
}
