/*
 * Matches an item against a fixed set of allowed values using a chosen equality comparer.
 */
namespace CyroRex.Expose.Net.Client.Routing;

public abstract class OneOfFilter<T> : Filter<T>
{
    private readonly IEqualityComparer<T> _equalityComparer;

    protected IReadOnlyCollection<T>? Items { get; }

    public OneOfFilter(IEnumerable<T>? items, IEqualityComparer<T>? equalityComparer = null)
    {
        Items = items is not null
            ? items.ToList()
            : null;

        _equalityComparer = equalityComparer ?? EqualityComparer<T>.Default;
    }

    /// <summary>
    /// A null set matches everything, while an empty set matches nothing.
    /// </summary>
    public override bool Matches(T item)
        => Items is null || Items.Contains(item, _equalityComparer);
}
