/*
 * Wraps a non-null string of 1 to 40 characters as an immutable identifier with ordinal equality,
 * ordering and hashing. Every way of making one, including the implicit conversion from string,
 * goes through the constructor. The constructor rejects null with ArgumentNullException and any
 * out-of-range length with ArgumentException, so an existing instance holds a valid value.
 * Comparison, cloning and enumeration all work on that one stored string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace WellaLio;

/// <summary>
/// Identifikátor. Maximálna dĺžka identifikátora je 40 znakov.
/// </summary>
public sealed class Identifier : IEquatable<Identifier>, IComparable<Identifier>, IDeepCloneable<Identifier>, ICloneable, IEnumerable<char>
{
    /// <summary>
    /// Maximálna dĺžka identifikátora je 40 znakov
    /// </summary>
    public const byte MaxLength = 40;

    /// <summary>
    /// Ordinal comparison is used by both Equals and CompareTo, so "abc" and "ABC" are distinct and
    /// ordering follows UTF-16 code unit values.
    /// </summary>
    public const StringComparison Comparision = StringComparison.Ordinal;


    private readonly string _value;

    public Identifier(string value)
    {
        if (value == null) throw new ArgumentNullException(nameof(value));

        // Only the length is checked and any characters are accepted, so a 41-character string
        // fails while a single space passes.
        ThrowIfInvalid(value);

        _value = value;
    }

    public int Length => _value.Length;

    [JetBrains.Annotations.Pure]
    [ContractAnnotation("value:null => false")]
    public static bool IsValid(string value)
    {
        if (value == null) return false;

        if (value.Length == 0) return false;

        if (value.Length > MaxLength) return false;

        return true;
    }

    private static void ThrowIfInvalid(string s)
    {
        if (IsValid(s) == false) throw new ArgumentException("", "value");
    }


    [JetBrains.Annotations.Pure]
    [return: NotNullIfNotNull(nameof(value))]
    public static implicit operator Identifier(string value)
    {
        // Null maps to null instead of throwing, while an empty or too-long string throws from the
        // constructor.
        if (value == null) return null;

        return new(value);
    }

    [JetBrains.Annotations.Pure]
    [return: NotNullIfNotNull(nameof(CID))]
    public static implicit operator string(Identifier CID)
    {
        if (CID is null) return null;

        return CID._value;
    }

    [JetBrains.Annotations.Pure]
    public override int GetHashCode() => _value.GetHashCode();

    [JetBrains.Annotations.Pure]
    [ContractAnnotation("obj:null => false")]
    public override bool Equals(object obj) => Equals(obj as Identifier);

    [JetBrains.Annotations.Pure]
    [ContractAnnotation("other:null => false")]
    public bool Equals(Identifier other) => Equals(this, other);

    [JetBrains.Annotations.Pure]
    [ContractAnnotation("x:null, y:null => true; x:null, y:notnull => false; x:notnull, y:null => false")]
    public static bool Equals(Identifier x, Identifier y)
    {
        // The same reference, including both arguments being null, counts as equal before any null
        // check.
        if (ReferenceEquals(x, y)) return true;

        if (x is null || y is null) return false;

        return string.Equals(x._value, y._value, Comparision);
    }


    [JetBrains.Annotations.Pure]
    [ContractAnnotation("x:null => true")]
    public static bool operator ==(Identifier x, Identifier y) => Equals(x, y);


    [JetBrains.Annotations.Pure]
    [ContractAnnotation("x:notnull => true")]
    public static bool operator !=(Identifier x, Identifier y) => !Equals(x, y);


    [JetBrains.Annotations.Pure]
    public int CompareTo(Identifier other)
    {
        // Uses the overloaded ==, so a null other is detected without reading its value, and any
        // instance sorts after null.
        if (other == null) return +1;

        return string.Compare(_value, other._value, Comparision);
    }


    [JetBrains.Annotations.Pure]
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public override string ToString() => _value;

    [JetBrains.Annotations.Pure]
    public Identifier DeepClone() => new(_value);


    [JetBrains.Annotations.Pure]
    object IDeepCloneable.DeepClone() => DeepClone();

    [JetBrains.Annotations.Pure]
    object ICloneable.Clone() => DeepClone();

    [JetBrains.Annotations.Pure]
    public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();

    [JetBrains.Annotations.Pure]
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
