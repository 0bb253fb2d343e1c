/*
 * A sequential policy built from non-nullable delays; for a non-empty list, attempts past the end
 * keep getting the last interval, so retrying does not stop on its own.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.WebSockets;

internal class InfiniteRetryPolicy : SequentialRetryPolicy
{
    public InfiniteRetryPolicy(params TimeSpan[] intervals) : base(intervals)
    {
        // Empty arrays throw here, after the base constructor has already stored the list.
        Guard.IsNotEmpty(intervals);
    }

    public InfiniteRetryPolicy(InfiniteRetryPolicy policy) : base(policy)
    {
    }

    public override RetryPolicy DeepClone()
    {
        return new InfiniteRetryPolicy(this);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as InfiniteRetryPolicy);
    }

    public override bool Equals(RetryPolicy? other)
    {
        return other is InfiniteRetryPolicy policy && Equals(policy);
    }

    public bool Equals(InfiniteRetryPolicy? other)
    {
        return Equals(this, other);
    }

    public static new bool Equals(InfiniteRetryPolicy? left, InfiniteRetryPolicy? right)
    {
        return SequentialRetryPolicy.Equals(left, right);
    }
}
