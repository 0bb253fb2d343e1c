/*
 * Describes a page as a count of elements to skip and an optional count to take, where a null take
 * means every remaining element. The constructors reject negative values, and the default struct
 * value, exposed as All, skips nothing and takes everything. ApplyTo either pages a sequence or
 * works out how many items a page of a given total would hold.
 */
using System.Diagnostics.CodeAnalysis;

namespace WellaLio;

/// <summary>
///     Defines a particular data paging.
/// </summary>
public readonly struct Pagination : IEquatable<Pagination>
{
    private readonly int skip;
    private readonly int? take;

    /// <summary>
    /// Never assigned, so it holds default(Pagination): Skip 0 and Take null.
    /// </summary>
    private static readonly Pagination pagination;

    public Pagination(int skip, int take)
        : this(skip, (int?)take)
    {
    }

    /// <summary>
    /// A null skip is treated as 0.
    /// </summary>
    public Pagination(int? skip, int? take)
        : this(skip.GetValueOrDefault(), take)
    {
    }

    public Pagination(int skip, int? take)
    {
        if (skip < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(skip));
        }
        if (take.HasValue && take.Value < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(take));
        }
        this.skip = skip;
        this.take = take;
    }

    /// <summary>
    ///     Gets the number of elements to skip before returning the remaining elements.
    /// </summary>
    public int Skip
    {
        get => skip;
    }

    /// <summary>
    ///     Gets the maximum number of elements to return, or <see langword="null"/> to include
    ///     all remaining elements.
    /// </summary>
    public int? Take
    {
        get => take;
    }

    public static Pagination All
    {
        get => pagination;
    }

    public override int GetHashCode()
        => HashCode.Combine(Skip, Take);

    public override bool Equals([NotNullWhen(true)] object? obj)
        => obj is Pagination pagination && Equals(pagination);

    public bool Equals(Pagination other)
        => Equals(this, other);

    public static bool Equals(Pagination x, Pagination y)
        => x.Skip == y.Skip && x.Take == y.Take;

    public static bool operator ==(Pagination x, Pagination y)
        => Equals(x, y);

    public static bool operator !=(Pagination x, Pagination y)
        => !Equals(x, y);

    [return: NotNull]
    public override string ToString()
    {
        if (Take == null)
        {
            return $"Skip = {Skip}";
        }
        return $"Skip = {Skip}, Take = {Take}";
    }

    [return: NotNull]
    public IEnumerable<T> ApplyTo<T>([NotNull] IEnumerable<T> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException(nameof(collection));
        }
        if (Skip != 0)
        {
            collection = collection.Skip(Skip);
        }
        // A Take of 0 yields an empty sequence; only null leaves the rest unlimited.
        if (Take != null)
        {
            collection = collection.Take(Take.Value);
        }
        return collection;
    }

    [return: NotNull]
    public int ApplyTo(int totalCount)
    {
        // For example, 25 items with Skip 20 and Take 10 give max(5, 0) = 5 and then min(5, 10) =
        // 5; with Skip 30 the first step clamps -5 to 0.
        var valueSkip = Math.Max(totalCount - Skip, 0);
        if (Take == null)
        {
            return valueSkip;
        }
        return Math.Min(valueSkip, Take.Value);
    }
}
