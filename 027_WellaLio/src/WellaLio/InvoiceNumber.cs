/*
 * Holds an invoice sequence number as an immutable string of 1 to 50 characters that contains no
 * control characters, compared and hashed ordinally by default. Construction, including the
 * implicit conversion from string, always validates, so stored values keep those rules. Overloads
 * taking a StringComparison or an IEqualityComparer let callers compare or hash by another rule.
 * The operators, Equals and CompareTo without those arguments use the ordinal pair defined at the
 * top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio;

/// <summary>
/// Poradové číslo dokladu.
/// </summary>
public sealed class InvoiceNumber : IEquatable<InvoiceNumber>, IComparable<InvoiceNumber>, IDeepCloneable<InvoiceNumber>, ICloneable, IEnumerable<char>
{
    /// <summary>
    /// Comparision and Comparer must describe the same rule, because Equals uses the first and
    /// GetHashCode the second, and changing only one breaks hash-based lookups.
    /// </summary>
    private const StringComparison Comparision = StringComparison.Ordinal;
    private static readonly IEqualityComparer<string> Comparer = StringComparer.Ordinal;


    /// <summary>
    /// Minimálna dĺžka poradového čísla je 1 znak.
    /// </summary>
    public const byte MinLength = 1;

    /// <summary>
    /// Maximálna dĺžka poradového čísla je 50 znakov.
    /// </summary>
    public const byte MaxLength = 50;


    private readonly string _value;


    /// <summary>
    /// Vytvorí <see cref="InvoiceNumber"/>.
    /// </summary>
    /// <param name="value">Hodnota poradového čísla.</param>
    public InvoiceNumber(string value)
    {
        if (value == null) throw new ArgumentNullException(nameof(value));

        ThrowIfInvalid(value);

        _value = value;
    }


    /// <summary>
    /// Dĺžka poradového čísla.
    /// </summary>
    public int Length => _value.Length;


    /// <summary>
    /// Vráti, či je hodnota platná.
    /// </summary>
    /// <param name="value">Skúšaná hodnota na platnosť.</param>
    /// <returns>Výsledok testu platnosti.</returns>
    [JetBrains.Annotations.Pure]
    public static bool IsValid(string value)
    {
        // Length is checked before the per-character scan. For example, "FA-17" passes, an empty
        // string fails on length, and "A\tB" fails because the tab is a control character.
        if (value is not null && value.Length >= MinLength && value.Length <= MaxLength)
        {
            return value.All(IsValid);
        }

        return false;
    }


    /// <summary>
    /// Vráti, či je znak platný.
    /// </summary>
    /// <param name="c">Skúšaná hodnota na platnosť.</param>
    /// <returns>Výsledok testu platnosti.</returns>
    [JetBrains.Annotations.Pure]
    public static bool IsValid(char c)
    {
        // Only control characters are refused, so letters, digits, punctuation and spaces are all
        // allowed.
        return char.IsControl(c) == false;
    }


    private static void ThrowIfInvalid(string s)
    {
        if (IsValid(s) == false) throw new ArgumentException("", "value");
    }


    [JetBrains.Annotations.Pure]
    public static implicit operator InvoiceNumber(string value)
    {
        // Null stays null, and any other invalid string throws ArgumentException from the
        // constructor.
        if (value == null) return null;

        return new(value);
    }


    [JetBrains.Annotations.Pure]
    public static implicit operator string(InvoiceNumber number)
    {
        if (number is null) return null;

        return number._value;
    }


    [JetBrains.Annotations.Pure]
    public override int GetHashCode() => GetHashCode(Comparer);

    [JetBrains.Annotations.Pure]
    public int GetHashCode(IEqualityComparer<string> comparer)
    {
        var s = new HashCode();

        s.Add(_value, comparer);

        return s.ToHashCode();
    }


    [JetBrains.Annotations.Pure]
    public override bool Equals(object obj) => Equals(obj as InvoiceNumber) is true;

    [JetBrains.Annotations.Pure]
    public bool Equals(InvoiceNumber other) => Equals(this, other, Comparision);


    [JetBrains.Annotations.Pure]
    public static bool Equals(InvoiceNumber x, InvoiceNumber y) => Equals(x, y, Comparision);

    [JetBrains.Annotations.Pure]
    public static bool Equals(InvoiceNumber x, InvoiceNumber y, StringComparison comparisionType)
    {
        // Reference equality also covers the case where both arguments are null.
        if (ReferenceEquals(x, y)) return true;

        if (x is null || y is null) return false;

        return string.Equals(x._value, y._value, comparisionType);
    }


    [JetBrains.Annotations.Pure]
    public int CompareTo(InvoiceNumber other) => CompareTo(other, Comparision);

    [JetBrains.Annotations.Pure]
    public int CompareTo(InvoiceNumber other, StringComparison comparisionType)
    {
        // The overloaded == detects a null other, and any instance sorts after null.
        if (other == null) return +1;

        return string.Compare(_value, other._value, comparisionType);
    }


    [JetBrains.Annotations.Pure]
    public static bool operator ==(InvoiceNumber x, InvoiceNumber y) => Equals(x, y, Comparision);


    [JetBrains.Annotations.Pure]
    public static bool operator !=(InvoiceNumber x, InvoiceNumber y) => !Equals(x, y, Comparision);


    [JetBrains.Annotations.Pure]
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public override string ToString() => _value;


    [JetBrains.Annotations.Pure]
    public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();

    [JetBrains.Annotations.Pure]
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();


    [JetBrains.Annotations.Pure]
    public InvoiceNumber DeepClone() => new(_value);

    [JetBrains.Annotations.Pure]
    object IDeepCloneable.DeepClone() => DeepClone();

    [JetBrains.Annotations.Pure]
    object ICloneable.Clone() => DeepClone();
}
