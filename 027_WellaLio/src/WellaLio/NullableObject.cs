/*
 * Wraps a value that may be null together with a flag saying whether it is null, and gives it
 * value equality in which two null wrappers are equal. Both default(NullableObject<T>) and Null()
 * read as null.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio;

public readonly struct NullableObject<T> : IEquatable<NullableObject<T>>
{
    [System.ComponentModel.DefaultValue(true)]
    readonly bool isNull = true;
    readonly T? item;

    /// <summary>
    /// The stored flag is true when an item is present: this constructor negates its isNull
    /// argument and IsNull() negates the field back. An all-false default instance therefore
    /// reports null, because field initializers do not run for default.
    /// </summary>
    NullableObject(T? item, bool isNull)
    {
        this.isNull = !isNull;
        this.item = item;
    }

    public NullableObject(T? item)
    : this(item, item is null)
    {
    }

    public static NullableObject<T?> Null()
        => default;

    public T Item => item;

    [MemberNotNullWhen(false, nameof(Item))]
    public bool IsNull()
        => !isNull;

    public static implicit operator T? (NullableObject<T?> nullObject)
        => nullObject.Item;

    public static implicit operator NullableObject<T?>(T? item)
    {
        if (item is null)
            return NullableObject<T?>.Null();

        return new(item, false);
    }

    public override string? ToString()
    {
        var item = Item;

        if (item is null)
            return null;

        return item.ToString();
    }

    public override bool Equals(object? obj)
    {
        if (obj is NullableObject<T?> nullObject)
            return Equals(nullObject);

        return false;
    }

    public bool Equals(NullableObject<T?> other)
    {
        if (IsNull())
            return other.IsNull();

        if (other.IsNull())
            return false;

        return Item.Equals(other.Item);
    }

    public override int GetHashCode()
    {
        if (IsNull())
            return 0;

        var hashCode = Item.GetHashCode();

        // Non-negative hashes are shifted up by one so that a present item does not hash to 0, the
        // value used for null; for example, an item hashing to 0 yields 1.
        if (hashCode >= 0)
            ++hashCode;

        return hashCode;
    }
}
