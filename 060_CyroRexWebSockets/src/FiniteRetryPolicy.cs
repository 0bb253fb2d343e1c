/*
 * A sequential policy whose interval list ends in null, so once the attempts run past the given
 * delays the next delay is null and retrying stops. Its equality and hashing come entirely from
 * the interval sequence through SequentialRetryPolicy.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.WebSockets;

internal sealed class FiniteRetryPolicy : SequentialRetryPolicy, IEquatable<FiniteRetryPolicy>
{
    public FiniteRetryPolicy(params TimeSpan[] intervals)
        : this(CreateIntervals(intervals))
    {
    }

    public FiniteRetryPolicy(params TimeSpan?[] intervals)
        : base(intervals)
    {
        Guard.IsNotNull(intervals);
        Guard.IsNotEmpty(intervals);

        // Rejects a gap followed by a real delay: [1s, null, 2s] throws, while [1s, 2s, null] and
        // [1s, null, null] pass.
        if (intervals.Take(intervals.Length - 1).Any(i => !i.HasValue) && intervals.Last().HasValue)
            throw new ArgumentException("Invalid interval values for finite policy.", nameof(intervals));
    }

    public FiniteRetryPolicy(FiniteRetryPolicy policy) : base(policy)
    {
    }

    public override RetryPolicy DeepClone()
    {
        return new FiniteRetryPolicy(this);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object? obj)
    {
        return obj is FiniteRetryPolicy policy && Equals(policy);
    }

    public override bool Equals(RetryPolicy? other)
    {
        return other is FiniteRetryPolicy policy && Equals(policy);
    }

    public bool Equals(FiniteRetryPolicy? other)
    {
        return Equals(this, other);
    }

    public static new bool Equals(FiniteRetryPolicy? left, FiniteRetryPolicy? right)
    {
        return SequentialRetryPolicy.Equals(left, right);
    }

    private static TimeSpan?[] CreateIntervals(TimeSpan[] intervals)
    {
        Guard.IsNotNull(intervals);
        Guard.IsNotEmpty(intervals);

        // Appends the terminating null: [1s, 2s] becomes [1s, 2s, null], so attempt 3 and every
        // later attempt get null.
        return intervals.Cast<TimeSpan?>().Append(null).ToArray();
    }
}
