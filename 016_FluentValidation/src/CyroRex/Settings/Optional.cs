using System;
using System.Collections.Generic;

namespace CyroRex.Settings;

/// <summary>
/// A value together with a flag saying whether it was given, so that an omitted value can be told
/// apart from a given default or null. Without a value, Value is default(T).
/// </summary>
public readonly struct Optional<T> : IEquatable<Optional<T>>
{
    public Optional(T value)
        : this(true, value)
    {
    }

    public Optional(bool hasValue, T value)
    {
        HasValue = hasValue;
        Value = hasValue ? value : default!;
    }

    public bool HasValue { get; }

    public T Value { get; }

    public bool Equals(Optional<T> other) =>
        HasValue == other.HasValue && EqualityComparer<T>.Default.Equals(Value, other.Value);

    public override bool Equals(object? obj) => obj is Optional<T> other && Equals(other);

    public override int GetHashCode() => HasValue ? HashCode.Combine(true, Value) : 0;

    public static bool operator ==(Optional<T> left, Optional<T> right) => left.Equals(right);

    public static bool operator !=(Optional<T> left, Optional<T> right) => !left.Equals(right);

    public override string ToString() => HasValue ? Value?.ToString() ?? string.Empty : string.Empty;
}
