using System.ComponentModel;

namespace CyroRex.WebSockets;

/// <summary>
/// Lets configuration binding build a policy from a string through the serializer.
/// </summary>
[TypeConverter(typeof(RetryPolicyTypeConverter))]
public abstract class RetryPolicy : IRetryPolicy, IEquatable<RetryPolicy?>
{
    protected RetryPolicy()
    {
    }

    public abstract TimeSpan? GetNextRetryDelay(RetryContext context);

    public abstract bool Equals(RetryPolicy? other);

    /// <summary>
    /// Returns an independent copy of the policy.
    /// </summary>
    public abstract RetryPolicy DeepClone();

    /// <summary>
    /// Creates a connection management policy which does not attempt to reconnect after a drop.
    /// </summary>
    /// <returns>A <see cref="IRetryPolicy"/> instance.</returns>
    public static RetryPolicy None()
    {
        // Always returns the same shared instance.
        return NoneRetryPolicy.Instance;
    }

    /// <summary>
    /// Creates a connection management policy taking the delay to wait after the drop as a parameter.
    /// </summary>
    /// <param name="factory"> Returns TimeSpan representing the delay, or <c>null</c> if no retry should be attempted. </param>
    /// <returns>A <see cref="IRetryPolicy"/> instance.</returns>
    public static RetryPolicy Custom(Func<RetryContext, TimeSpan?> factory)
    {
        return new CustomRetryPolicy(factory);
    }

    /// <summary>
    /// Creates a connection management policy which retries repeatedly with no delay between the attempts.
    /// </summary>
    /// <returns>A <see cref="IRetryPolicy"/> instance.</returns>
    public static RetryPolicy Immediate()
    {
        return new ImmediatePolicy();
    }

    /// <summary>
    /// Creates a connection management policy which retries repeatedly with a fixed set of delays to wait between the attempts.
    /// </summary>
    /// <param name="intervals">The delay intervals for a given series of reconnect attempts.</param>
    /// <returns>A <see cref="IRetryPolicy"/> instance.</returns>
    public static RetryPolicy Infinite(params TimeSpan[] intervals)
    {
        // Throws on an empty list of intervals.
        return new InfiniteRetryPolicy(intervals);
    }

    /// <summary>
    /// Creates a connection management policy which retries repeatedly with a fixed set of delays to wait between the attempts.
    /// After a final delay the policy stops retrying.
    /// </summary>
    /// <param name="intervals">The delay intervals for a given series of reconnect attempts.</param>
    /// <returns>A <see cref="IRetryPolicy"/> instance.</returns>
    public static RetryPolicy Finite(params TimeSpan[] intervals)
    {
        // Throws on a null or empty list; a null delay is appended after the given ones.
        return new FiniteRetryPolicy(intervals);
    }

    /// <summary>
    /// Creates a connection management policy which retries repeatedly with a fixed set of delays to wait between the attempts.
    /// After an attempt with no interval the policy stops retrying.
    /// </summary>
    /// <param name="intervals">The delay intervals for a given series of reconnect attempts.</param>
    /// <returns>A <see cref="IRetryPolicy"/> instance.</returns>
    public static RetryPolicy Sequential(params TimeSpan?[] intervals)
    {
        // A null entry ends retrying when that attempt is reached; if the last entry is non-null
        // it repeats.
        return new SequentialRetryPolicy(intervals);
    }

    /// <summary>
    /// Handles nulls here, then defers to the virtual comparison on the left operand.
    /// </summary>
    public static bool Equals(RetryPolicy? left, RetryPolicy? right)
    {
        if (ReferenceEquals(left, right))
            return true;

        if (left is null || right is null)
            return false;

        return left.Equals(right);
    }
}
