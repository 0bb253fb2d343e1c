using System;

namespace CyroRex.Data.Querying
{
    public interface ICountOptions : IEquatable<ICountOptions>
    {
        Type ModelType { get; }

        IQueryFilter Filter { get; set; }

        Pagination? Pagination { get; set; }
    }

    public interface ICountOptions<TModel>
        : ICountOptions
        , IEquatable<ICountOptions>
        , IEquatable<ICountOptions<TModel>>
        where TModel : class
    {
        /// <summary>
        /// Typed to the model; the untyped ICountOptions.Filter stays a separate member
        /// implementations also provide.
        /// </summary>
        new IQueryFilter<TModel> Filter { get; set; }
    }
}
