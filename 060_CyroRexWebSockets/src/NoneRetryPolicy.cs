/*
 * A sequential policy with a null interval list, so every delay request returns null and no
 * reconnect is attempted.
 */
namespace CyroRex.WebSockets;

internal sealed class NoneRetryPolicy : SequentialRetryPolicy, IEquatable<NoneRetryPolicy>
{
    /// <summary>
    /// Also what RetryPolicy.None() returns and what minimal deserialization yields for null text
    /// or a single empty item.
    /// </summary>
    public static readonly NoneRetryPolicy Instance = new();

    public override RetryPolicy DeepClone()
    {
        // Holds no per-instance state, so the clone is the shared singleton.
        return Instance;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as NoneRetryPolicy);
    }

    public override bool Equals(RetryPolicy? other)
    {
        return other is NoneRetryPolicy policy && Equals(policy);
    }

    public bool Equals(NoneRetryPolicy? other)
    {
        return Equals(this, other);
    }

    public static new bool Equals(NoneRetryPolicy? left, NoneRetryPolicy? right)
    {
        return SequentialRetryPolicy.Equals(left, right);
    }
}
