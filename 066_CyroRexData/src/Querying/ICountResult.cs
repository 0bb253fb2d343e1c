/*
 * Describes a count's outcome: model type, count, an optional total, and the options behind it.
 */
using System;

namespace CyroRex.Data.Querying
{
    public interface ICountResult
    {
        Type ModelType { get; }

        long Count { get; }
        
        long? TotalCount { get; }

        ICountOptions Query { get; }
    }

    public interface ICountResult<TModel> 
        : ICountResult 
        where TModel : class
    {
        /// <summary>
        /// Hides the untyped Query with a typed one, so implementations supply both.
        /// </summary>
        new ICountOptions<TModel> Query { get; }
    }
}
