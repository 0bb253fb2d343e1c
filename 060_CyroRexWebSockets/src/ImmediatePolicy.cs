/*
 * An infinite policy with the single interval TimeSpan.Zero, so every attempt gets a zero delay
 * and retrying does not stop on its own.
 */
namespace CyroRex.WebSockets;

internal sealed class ImmediatePolicy : InfiniteRetryPolicy
{
    /// <summary>
    /// RetryPolicy.Immediate() builds a new instance instead of using this one; both compare equal
    /// because equality looks only at the intervals.
    /// </summary>
    public static readonly ImmediatePolicy Instance = new();

    public ImmediatePolicy() : base(TimeSpan.Zero)
    {
    }

    public ImmediatePolicy(ImmediatePolicy policy) : base(policy)
    {
    }

    public override RetryPolicy DeepClone()
    {
        return new ImmediatePolicy(this);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object? obj)
    {
        return obj is ImmediatePolicy policy && Equals(policy);
    }

    public override bool Equals(RetryPolicy? other)
    {
        return other is ImmediatePolicy policy && Equals(policy);
    }

    public bool Equals(ImmediatePolicy? other)
    {
        return Equals(this, other);
    }

    public static new bool Equals(ImmediatePolicy? left, ImmediatePolicy? right)
    {
        return SequentialRetryPolicy.Equals(left, right);
    }
}
