/*
 * Holds a page of query results together with the counts inherited from QueryCountResult, which
 * rejects a count larger than the total. The non-generic base exposes the items as a plain
 * IEnumerable, while QueryResult<TFrom> adds indexed, typed access and Project, which maps every
 * item to a new type and keeps Count and TotalCount.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio;

public class QueryResult : QueryCountResult, IEnumerable
{
    [AllowNull]
    private readonly IEnumerable itemsSource;

    public QueryResult([NotNull] IEnumerable items, int count, int? totalCount)
        : base(count, totalCount)
    {
        if (items == null)
        {
            throw new ArgumentNullException(nameof(items));
        }
        this.itemsSource = WrapItems(items);
    }

    /// <inheritdoc/>
    public IEnumerable Items
        => itemsSource;

    /// <inheritdoc/>
    [return: NotNull]
    public IEnumerator GetEnumerator()
        => Items.GetEnumerator();

    /// <summary>
    /// The iterator wrapper hides the source's concrete type from callers of Items and enumerates
    /// the source again on each pass.
    /// </summary>
    private static IEnumerable WrapItems([NotNull] IEnumerable source)
    {
        foreach (var item in source)
        {
            yield return item;
        }
    }
}

public partial class QueryResult<TFrom> : QueryResult, IReadOnlyList<TFrom>
{
    [AllowNull]
    private readonly IReadOnlyList<TFrom> itemList;

    public QueryResult()
        : this(new List<TFrom>())
    {
    }

    /// <summary>All items, without a total (nothing was paged).</summary>
    public QueryResult([NotNull] IReadOnlyList<TFrom> items)
        : this(items, items?.Count ?? 0, null)
    {
    }

    /// <summary>
    /// A null items is rejected by the base constructor before this body runs; the single-argument
    /// overload uses items.Count as the count and null as the total.
    /// </summary>
    public QueryResult([NotNull] IReadOnlyList<TFrom> items, int count, int? totalCount)
        : base(items, count, totalCount)
    {
        this.itemList = items?.ToReadOnlyCollection() ?? throw new ArgumentNullException(nameof(items));
    }

    /// <inheritdoc/>
    public new IReadOnlyList<TFrom> Items
        => itemList;

    public TFrom this[int index]
        => Items[index];

    public QueryResult<TTo> Project<TTo>([NotNull] Func<TFrom, TTo> projection)
    {
        if (projection == null)
        {
            throw new ArgumentNullException(nameof(projection));
        }
        return new QueryResult<TTo>(Items.Select(projection).ToReadOnlyCollection(), Count, TotalCount);
    }

    /// <inheritdoc/>
    IEnumerator<TFrom> IEnumerable<TFrom>.GetEnumerator()
        => Items.GetEnumerator();
}
