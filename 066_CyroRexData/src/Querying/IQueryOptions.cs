/*
 * Declares query options in three layers: untyped, typed by model, and typed by a concrete filter
 * class. Each layer hides Filter with a narrower type through new, so an implementation of the top
 * layer supplies three Filter properties, and callers see whichever one matches their static type.
 */
using System;

namespace CyroRex.Data.Querying
{
    public interface IQueryOptions : IEquatable<IQueryOptions>
    {
        Type ModelType { get; }

        IQueryFilter Filter { get; set; }

        Pagination? Pagination { get; set; }

        /// <summary>
        /// Sort and Include have getters only, so callers change them in place rather than
        /// replacing them.
        /// </summary>
        ISortOptions Sort { get; }

        IIncludeOptions Include { get; }
    }

    public interface IQueryOptions<TModel> 
        : IQueryOptions
        , IEquatable<IQueryOptions>
        , IEquatable<IQueryOptions<TModel>>
        where TModel : class
    {
        new IQueryFilter<TModel> Filter { get; set; }
    }

    public interface IQueryOptions<TQueryFilter, TModel>
        : IQueryOptions<TModel>
        , IQueryOptions
        , IEquatable<IQueryOptions>
        , IEquatable<IQueryOptions<TModel>>
        , IEquatable<IQueryOptions<TQueryFilter, TModel>>
        where TQueryFilter : class, IQueryFilter<TModel>, IEquatable<TQueryFilter>
        where TModel : class
    {
        new TQueryFilter Filter { get; set; }
    }
}
