using System;

namespace CyroRex.NData
{
    /// <summary>
    /// Query options whose filter is an NData query filter.
    /// </summary>
    public interface IQueryOptions
        : CyroRex.Data.Querying.IQueryOptions
        , IEquatable<IQueryOptions>
    {
        /// <summary>
        /// Hides the base Filter with the NData filter type. The two are separate members, and the
        /// one a caller gets depends on the static type it holds.
        /// </summary>
        new IQueryFilter Filter { get; set; }
    }

    public interface IQueryOptions<TModel>
        : IQueryOptions
        , CyroRex.Data.Querying.IQueryOptions<TModel>
        , IEquatable<IQueryOptions<TModel>>
        where TModel : class
    {
        new IQueryFilter<TModel> Filter { get; set; }
    }

    /// <summary>
    /// The filter type must be a class, a filter over TModel, and equatable to itself, so options
    /// of this shape can compare their filters.
    /// </summary>
    public interface IQueryOptions<TQueryFilter, TModel>
        : IQueryOptions<TModel>
        , CyroRex.Data.Querying.IQueryOptions<TQueryFilter, TModel>
        , IEquatable<IQueryOptions<TQueryFilter, TModel>>
        where TQueryFilter : class, IQueryFilter<TModel>, IEquatable<TQueryFilter>
        where TModel : class
    {
        new TQueryFilter Filter { get; set; }
    }

    /// <summary>
    /// Count options whose filter is an NData query filter.
    /// </summary>
    public interface ICountOptions
        : CyroRex.Data.Querying.ICountOptions
        , IEquatable<ICountOptions>
    {
        /// <summary>
        /// Count options hide the base Filter the same way as query options. The static type
        /// decides which member is used.
        /// </summary>
        new IQueryFilter Filter { get; set; }
    }

    public interface ICountOptions<TModel>
        : ICountOptions
        , CyroRex.Data.Querying.ICountOptions<TModel>
        , IEquatable<ICountOptions<TModel>>
        where TModel : class
    {
        new IQueryFilter<TModel> Filter { get; set; }
    }

    public interface ICountOptions<TQueryFilter, TModel>
        : ICountOptions<TModel>
        , CyroRex.Data.Querying.ICountOptions<TQueryFilter, TModel>
        , IEquatable<ICountOptions<TQueryFilter, TModel>>
        where TQueryFilter : class, IQueryFilter<TModel>, IEquatable<TQueryFilter>
        where TModel : class
    {
        new TQueryFilter Filter { get; set; }
    }
}
