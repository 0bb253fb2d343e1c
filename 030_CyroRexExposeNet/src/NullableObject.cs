/*
 * Wraps any value, null included, in a struct that records whether the value is null, so a null
 * can be held and compared as an ordinary struct value. A default instance has _isNotNull false
 * and so reports IsNull, which is exactly what Null() returns. Implicit conversions move between T
 * and the wrapper in both directions.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net;

public readonly struct NullableObject<T> : IEquatable<NullableObject<T>> {
    public NullableObject(T item) : this(item, item is null) { }

    /// <summary>
    /// The attribute does not change the runtime default: in default(NullableObject&lt;T&gt;) this
    /// field is false, so the instance reads as null.
    /// </summary>
    [DefaultValue(true)]
    private readonly bool _isNotNull;

    private NullableObject(T item, bool isNull) : this() {
        _isNotNull = !isNull;

        Item = item;
    }

    public static NullableObject<T?> Null() {
        return default;
    }

    public T? Item { get; }

    [MemberNotNullWhen(false, nameof(Item))]
#pragma warning disable CS8775 // Member must have a non-null value when exiting because parameter has a MemberNotNullWhenAttribute.
    public bool IsNull() => !_isNotNull;
#pragma warning restore CS8775 // Member must have a non-null value when exiting because parameter has a MemberNotNullWhenAttribute.

    public static implicit operator T?(NullableObject<T?> nullObject) {
        return nullObject.Item;
    }

    public static implicit operator NullableObject<T?>(T? item) {
        return item is not null ? new NullableObject<T?>(item, false) : Null();
    }

    public override string? ToString() {
        return Item?.ToString();
    }

    public override bool Equals(object? obj) {
        if (obj is NullableObject<T> other) {
            return Equals(other);
        }

        return false;
    }

    /// <summary>
    /// Two nulls are equal, a null and a non-null are not, and otherwise Item.Equals decides.
    /// </summary>
    public bool Equals(NullableObject<T> other) {
        if (IsNull()) {
            return other.IsNull();
        }

        if (other.IsNull()) {
            return false;
        }

        return Item.Equals(other.Item);
    }

    /// <summary>
    /// A null hashes to 0 and non-negative item hashes move up by one, so a non-null item whose own
    /// hash is 0 gets 1 and stays apart from null.
    /// </summary>
    public override int GetHashCode() {
        if (IsNull()) {
            return 0;
        }

        var hashCode = Item.GetHashCode();

        if (hashCode >= 0) {
            hashCode++;
        }

        return hashCode;
    }
}
