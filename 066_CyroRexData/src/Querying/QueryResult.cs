using System.Collections;

namespace CyroRex.Data.Querying;

/// <summary>
/// The items a query found, with the query and the count of all matches before paging.
/// </summary>
public class QueryResult<TModel> : IQueryResult<TModel>, IQueryResult
    where TModel : class
{
    public QueryResult(IQueryOptions<TModel> query, IList<TModel> items, long? totalCount = default)
    {
        if (items == null) throw new ArgumentNullException(nameof(items));
        // A page cannot exceed the total: 10 items with totalCount 5 throws. A null totalCount
        // skips the check.
        if (totalCount.HasValue && items.Count > totalCount)
            throw new ArgumentOutOfRangeException(nameof(totalCount), totalCount, "Incorrect value.");

        Query = query ?? throw new ArgumentNullException(nameof(query));
        // Copied into a read-only list, so later changes to the caller's list do not show here.
        Items = items.ToList().AsReadOnly();
        TotalCount = totalCount;
    }

    public Type ModelType => typeof(TModel);

    public long Count => Items.Count;

    public long? TotalCount { get; }

    public IReadOnlyList<TModel> Items { get; }

    public IQueryOptions<TModel> Query { get; }

    IReadOnlyList<object> IQueryResult.Items => Items;

    IQueryOptions IQueryResult.Query => Query;

    public IEnumerator<TModel> GetEnumerator() => Items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
