/*
 * Wraps a value that can be marked invalid once and notifies subscribers when that happens.
 * Invalidate and OnInvalidated share one lock, so a handler registered around the moment of
 * invalidation is either raised by the event or called immediately, and is not missed. A value
 * created with isInvalidatable set to false ignores both calls: Invalidate returns false and
 * OnInvalidated registers nothing.
 */
using CommunityToolkit.Diagnostics;
using System;

namespace CyroRex.Expose.Net.Client;

public class InvalidatableValue<T>
{
    public event EventHandler? Invalidated;

    private readonly object _invalidationLock = new();

    public InvalidatableValue(T value, bool isInvalidatable = true)
    {
        Value = value;
        IsInvalidatable = isInvalidatable;
    }

    public bool IsInvalidatable { get; }
    public bool IsInvalidated { get; private set; }
    public T Value { get; }

    public bool Invalidate()
    {
        lock (_invalidationLock)
        {
            if (!IsInvalidatable)
            {
                return false;
            }

            if (!IsInvalidated)
            {
                // Handlers run inside the lock and before IsInvalidated is set. If a handler
                // throws, the value stays not invalidated, and a later call raises the event
                // again.
                Invalidated?.Invoke(this, EventArgs.Empty);
                IsInvalidated = true;
            }

            // Returns true even when the value was already invalidated; it returns false only for
            // a value that cannot be invalidated.
            return true;
        }
    }

    public IDisposable OnInvalidated(EventHandler handler)
    {
        Guard.IsNotNull(handler, nameof(handler));

        lock (_invalidationLock)
        {
            if (!IsInvalidatable)
            {
                return DelegateDisposable.Void;
            }

            if (IsInvalidated)
            {
                handler.Invoke(this, EventArgs.Empty);
                return DelegateDisposable.Void;
            }

            Invalidated += handler;

            // Disposing the result unsubscribes the handler, which keeps it from running if
            // invalidation happens later.
            return new DelegateDisposable(() =>
            {
                Invalidated -= handler;
            });
        }
    }

    /// <summary>
    /// A null wrapper throws here instead of converting to default(T).
    /// </summary>
    public static implicit operator T(InvalidatableValue<T> value)
    {
        Guard.IsNotNull(value, nameof(value));
        return value.Value;
    }
}
