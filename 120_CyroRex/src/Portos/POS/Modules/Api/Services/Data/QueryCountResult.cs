/*
 * Holds a query's item count and optional total count. Create copies them from a QueryResult, and
 * cloning builds a new instance with the same values.
 */
using CyroRex.Data;
using CyroRex.Data.Querying;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class QueryCountResult : IDeepCloneable<QueryCountResult>
{
    public QueryCountResult(long count, long? totalCount)
    {
        Count = count;
        TotalCount = totalCount;
    }

    public long Count { get; }

    public long? TotalCount { get; }

    public static QueryCountResult Create<T>(QueryResult<T> queryResult) where T : class
    {
        if (queryResult == null)
            throw new ArgumentNullException(nameof(queryResult));

        return new QueryCountResult(queryResult.Count, queryResult.TotalCount);
    }

    public QueryCountResult DeepClone()
    {
        return new QueryCountResult(Count, TotalCount);
    }

    /// <summary>
    /// Explicit implementation, so callers using the non-generic IDeepCloneable get the same copy
    /// as the typed DeepClone.
    /// </summary>
    object IDeepCloneable.DeepClone()
    {
        return DeepClone();
    }
}
