using System;
using System.Collections.Generic;

namespace CyroRex.NData
{
    /// <summary>
    /// A query filter made of named model and member filters; a model passes when every filter
    /// passes.
    /// </summary>
    public interface IQueryFilter
        : CyroRex.Data.Querying.IQueryFilter
        , IEnumerable<IQueryModelFilter>
        , IEquatable<IQueryFilter>
    {
        IEnumerable<IQueryModelMemberFilter> GetMemberFilters();

        IEnumerable<IQueryModelFilter> GetModelFilters();

        IEnumerable<IQueryModelFilter> GetAllFilters();
    }

    public interface IQueryFilter<TModel>
        : IQueryFilter
        , CyroRex.Data.Querying.IQueryFilter<TModel>
        , IEquatable<IQueryFilter<TModel>>
        where TModel : class
    {
    }
}
