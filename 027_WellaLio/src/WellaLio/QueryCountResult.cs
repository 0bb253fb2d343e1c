using System.Diagnostics.CodeAnalysis;

namespace WellaLio;

/// <summary>
///     Encapsulates the result sets of a count query.
/// </summary>
public class QueryCountResult : IEquatable<QueryCountResult>
{
    private readonly int count;
    /// <summary>
    /// Null means no total was given. In that case count is not checked against a total.
    /// </summary>
    private readonly int? totalCount;

    /// <summary>
    ///     Initializes a new instance of the <see cref="QueryCountResult"/> class.
    /// </summary>
    /// <param name="count">
    ///     The number of retrieved items.
    /// </param>
    /// <param name="totalCount">
    ///     The total number of available items.
    /// </param>
    /// <exception cref="ArgumentOutOfRangeException">
    ///     <para>
    ///         <paramref name="count"/> is greater than <paramref name="totalCount"/>.
    ///     </para>
    /// </exception>
    public QueryCountResult(int count, int? totalCount)
    {
        // Throws only when a total is given and count exceeds it, for example count 5 with total
        // 3. Equal values are allowed.
        if (totalCount != null && count > totalCount)
        {
            throw new ArgumentOutOfRangeException(nameof(count));
        }
        this.count = count;
        this.totalCount = totalCount;
    }

    /// <summary>
    ///     Gets the number of retrieved items.
    /// </summary>
    public int Count
    {
        get => count;
    }

    /// <summary>
    ///     Gets the total number of available items.
    /// </summary>
    public int? TotalCount
    {
        get => totalCount;
    }

    public override int GetHashCode()
        => HashCode.Combine(Count, TotalCount);

    public override bool Equals([NotNullWhen(true)] object? obj)
        => Equals(obj as QueryCountResult);

    public bool Equals([NotNullWhen(true)] QueryCountResult? other)
        => Equals(this, other);

    public static bool Equals([NotNullWhen(true)] QueryCountResult? first, [NotNullWhen(true)] QueryCountResult? second)
    {
        if (ReferenceEquals(first, second))
        {
            return true;
        }
        if (first == null || second == null)
        {
            return false;
        }
        // Value equality: two results are equal when both counts match, and a null TotalCount
        // equals only another null.
        return first.Count == second.Count && first.TotalCount == second.TotalCount;
    }
}
