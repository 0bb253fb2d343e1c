/*
 * Declares count options whose filter is a concrete filter class that can compare itself with its
 * own type.
 */
using System;

namespace CyroRex.Data.Querying
{
    public interface ICountOptions<TQueryFilter, TModel> 
        : ICountOptions<TModel>
        , IEquatable<ICountOptions<TQueryFilter, TModel>>
        where TQueryFilter : class, IQueryFilter<TModel>, IEquatable<TQueryFilter>
        where TModel : class
    {
        TQueryFilter Filter { get; set; }
    }
}
