/*
 * Pairs a value with a flag saying whether it was set, so a value explicitly set to default can be
 * told apart from no value. The constructor enforces that an unset Optional holds default(T).
 * Equality, hashing and Transform use both the flag and the value. Implicit conversions wrap a T
 * as set and unwrap an Optional to its Value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio;

[DebuggerDisplay("{Value}{HasValue ? \" ✅\" : \"\"}")]
public readonly struct Optional<T> : IEquatable<Optional<T>>
{
    public static readonly Optional<T> Default = new Optional<T>(false, default!);

    readonly bool hasValue;
    readonly T value;

    public Optional(T value)
    : this(true, value)
    {
    }

    public Optional(bool hasValue, T value)
    {
        if (!hasValue)
        {
            // Enforces the rule that a missing value is default(T), so unset instances compare and
            // hash alike regardless of what was passed in.
            if (!Equals(value, default(T)))
                throw new ArgumentException("Optional<T>の値がない場合、値はデフォルト値でなければなりません。", nameof(value));
        }
        this.hasValue = hasValue;
        this.value = value;
    }

    public bool HasValue => hasValue;
    public T Value => value;

    public Optional<TTo> Transform<TTo>(Func<T, TTo> handler)
    {
        if (handler == null)
            throw new ArgumentNullException(nameof(handler));

        // Adapts the simple handler to TransformDelegate. When there is no value, the handler is
        // skipped and default is returned, which the constructor accepts because hasValue stays
        // false.
        return Transform((T value, ref bool hasValue) =>
        {
            if (!hasValue)
                return default!;

            return handler(value);
        });
    }

    public Optional<TTo> Transform<TTo>(TransformDelegate<T, TTo> handler)
    {
        if (handler == null)
            throw new ArgumentNullException(nameof(handler));

        var hasValue = HasValue;
        // The handler may clear hasValue through the ref parameter to mark the result as missing.
        // In that case it must return default(TTo), or the constructor throws.
        var transform = handler(Value, ref hasValue);

        return new Optional<TTo>(hasValue, transform);
    }

    public Optional<T> GetOrDefault(T defaultValue)
    {
        // Unlike GetValueOrDefault, this returns an Optional marked as set and holding
        // defaultValue.
        if (!HasValue)
            return new(true, defaultValue);

        return this;
    }

    public T GetValueOrDefault(T defaultValue)
    {
        if (!HasValue)
            return defaultValue;

        return Value;
    }

    public bool HasNonDefaultValue(IEqualityComparer<T>? comparer = null)
        => HasNonDefaultValue(out var _, comparer);

    public bool HasNonDefaultValue([NotNullWhen(true)] out T value, IEqualityComparer<T>? comparer = null)
    {
        if (comparer == null)
            comparer = EqualityComparer<T>.Default;

        value = Value;

        // A set value equal to default counts as absent here; for example, a set 0 for int gives
        // false. The out value is assigned the stored Value on every path.
        return HasValue
            && !comparer.Equals(value, default!);
    }

    /// <summary>
    /// Any T converts to a set Optional, even null or default. Use Default or the two-argument
    /// constructor to express a missing value.
    /// </summary>
    public static implicit operator Optional<T>(T value)
        => new(true, value);

    public static implicit operator T(Optional<T> setting)
        => setting.Value;

    public override bool Equals(object? obj)
    {
        if (obj is Optional<T> setting)
            return Equals(setting);

        return false;
    }

    public bool Equals(Optional<T> other)
        => Equals(this, other);

    /// <summary>
    /// Two unset instances are equal because both hold default(T), but a set default is not equal
    /// to an unset one.
    /// </summary>
    public static bool Equals(Optional<T> first, Optional<T> second)
        => first.HasValue == second.HasValue
        && Equals(first.Value, second.Value);

    static bool Equals(T first, T second)
        => EqualityComparer<T>.Default.Equals(first, second);

    public override int GetHashCode()
        => HashCode.Combine(HasValue, Value);

    public static bool operator ==(Optional<T> left, Optional<T> right)
        => left.Equals(right);

    public static bool operator !=(Optional<T> left, Optional<T> right)
        => !(left == right);

    public override string? ToString()
    {
        var value = Value;

        if (value is null)
            return null;

        return value.ToString();
    }

    public delegate TTo TransformDelegate<TFrom, TTo>(TFrom value, ref bool hasValue);
}
