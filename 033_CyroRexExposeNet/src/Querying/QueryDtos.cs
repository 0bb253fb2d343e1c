namespace CyroRex.Expose.Net.Querying;

/// <summary>
/// One page of results and the total number of matches.
/// </summary>
public sealed record QueryResultDto<T>
{
    public IReadOnlyList<T> Items { get; init; } = Array.Empty<T>();

    public long TotalCount { get; init; }
}

/// <summary>
/// A query with one filter, an optional sort and a page.
/// </summary>
public abstract record QueryWithFilterAndSortAndPaginationDto<TFilter, TSortProperty>
    where TFilter : class, new()
    where TSortProperty : Enum
{
    public TFilter Filter { get; init; } = new();

    public Sort<TSortProperty>? Sort { get; init; }

    public Pagination Pagination { get; init; } = Pagination.None;
}

/// <summary>
/// A query whose filters are alternatives (a match of any one is enough), with an optional sort and
/// a page.
/// </summary>
public abstract record QueryWithMultiFilterAndSortAndPaginationDto<TFilter, TSortProperty>
    where TFilter : class, new()
    where TSortProperty : Enum
{
    public IReadOnlyList<TFilter> Filters { get; init; } = Array.Empty<TFilter>();

    public Sort<TSortProperty>? Sort { get; init; }

    public Pagination Pagination { get; init; } = Pagination.None;
}
