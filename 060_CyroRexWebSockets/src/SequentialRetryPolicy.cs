/*
 * Retry policy driven by a list of delays, one per attempt, where a null entry or a null list
 * means no retry. It is the base of the none, finite and infinite policies, which differ only in
 * the list they pass in. Equality and hashing compare the lists element by element.
 */
using CommunityToolkit.Diagnostics;
using System.Collections.Immutable;

namespace CyroRex.WebSockets;

internal class SequentialRetryPolicy : RetryPolicy, IEquatable<SequentialRetryPolicy>
{
    public SequentialRetryPolicy() : this((TimeSpan[]?)null)
    {
    }

    public SequentialRetryPolicy(params TimeSpan[]? intervals)
        : this(intervals?.Cast<TimeSpan?>().ToArray())
    {
    }

    public SequentialRetryPolicy(params TimeSpan?[]? intervals)
    {
        Intervals = intervals?.ToImmutableList();
    }

    public SequentialRetryPolicy(SequentialRetryPolicy policy)
    {
        Guard.IsNotNull(policy);

        // ToList gives the copy its own list.
        Intervals = policy.Intervals?.ToList();
    }

    public IReadOnlyList<TimeSpan?>? Intervals { get; }

    public override int GetHashCode()
    {
        var hash = new HashCode();
        // A null list hashes like an empty one; the two still compare unequal, which the hash
        // contract allows.
        foreach (var value in Intervals ?? Enumerable.Empty<TimeSpan?>())
        {
            hash.Add(value);
        }

        return hash.ToHashCode();
    }

    public override TimeSpan? GetNextRetryDelay(RetryContext context)
    {
        // Attempt n reads index n-1, clamped to the last entry: with [1s, 5s], attempts 1, 2 and 3
        // give 1s, 5s and 5s. An empty list gives null, because Skip treats the negative count as
        // zero.
        return Intervals?.Skip(Math.Min(Intervals.Count, context.RetryAttempt) - 1).FirstOrDefault();
    }

    public override RetryPolicy DeepClone()
    {
        return new SequentialRetryPolicy(this);
    }

    public override bool Equals(object? obj)
    {
        return obj is SequentialRetryPolicy policy && Equals(policy);
    }

    public override bool Equals(RetryPolicy? other)
    {
        return other is SequentialRetryPolicy policy && Equals(policy);
    }

    public bool Equals(SequentialRetryPolicy? other)
    {
        return Equals(this, other);
    }

    public static bool Equals(SequentialRetryPolicy? left, SequentialRetryPolicy? right)
    {
        if (ReferenceEquals(left, right))
            return true;

        if (left is null || right is null)
            return false;

        return Equals(left.Intervals, right.Intervals);
    }

    protected static bool Equals(IReadOnlyList<TimeSpan?>? left, IReadOnlyList<TimeSpan?>? right)
    {
        if (ReferenceEquals(left, right))
            return true;

        if (left is null || right is null)
            return false;

        return left.SequenceEqual(right);
    }
}
