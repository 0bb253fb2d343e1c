/*
 * Wraps a caller-supplied delegate as a retry policy: each delay request is forwarded to the
 * delegate, and a null result means stop retrying. Clones share the same delegate, and two
 * policies are equal exactly when their delegates compare equal.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.WebSockets;

internal sealed class CustomRetryPolicy : RetryPolicy, IEquatable<CustomRetryPolicy>
{
    private readonly Func<RetryContext, TimeSpan?> _factory;

    public CustomRetryPolicy(Func<RetryContext, TimeSpan?> factory)
    {
        _factory = factory ?? throw new ArgumentNullException(nameof(factory));
    }

    public CustomRetryPolicy(CustomRetryPolicy policy)
    {
        Guard.IsNotNull(policy);

        _factory = policy._factory;
    }

    public override TimeSpan? GetNextRetryDelay(RetryContext context)
    {
        return _factory(context);
    }

    public override RetryPolicy DeepClone()
    {
        // The clone reuses the delegate instance, so any state the delegate captures stays shared
        // between the original and the clone.
        return new CustomRetryPolicy(_factory);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(_factory);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as CustomRetryPolicy);
    }

    public override bool Equals(RetryPolicy? other)
    {
        return other is CustomRetryPolicy policy && Equals(policy);
    }

    public bool Equals(CustomRetryPolicy? other)
    {
        return Equals(this, other);
    }

    public static bool Equals(CustomRetryPolicy? left, CustomRetryPolicy? right)
    {
        if (ReferenceEquals(left, right))
            return true;

        if (left is null || right is null)
            return false;

        // Delegate == compares invocation targets and methods, not what the delegates do.
        return left._factory == right._factory;
    }
}
