/*
 * Declares model filters in two forms, one taking object and one taking TModel, each tied to a
 * ModelType and equatable.
 */
using System;

namespace CyroRex.Data.Querying
{
    public interface IQueryFilter : IEquatable<IQueryFilter>
    {
        Type ModelType { get; }

        bool Filter(object model);
    }

    public interface IQueryFilter<TModel>
        : IQueryFilter
        , IEquatable<IQueryFilter>
        , IEquatable<IQueryFilter<TModel>>
        where TModel : class
    {
        bool Filter(TModel model);
    }
}
