/*
 * Represents a cash register code of 16 or 17 decimal digits, checked against a regular expression
 * whenever an instance is built. Codes beginning with a fixed prefix are treated as integration
 * codes, and the static Integration instance is one of them. Equality, ordering and hashing all go
 * through one ordinal StringComparer. The nested EqualityComparer uses the same comparer, so
 * ORPCode objects and plain strings are matched by one rule.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using JetBrains.Annotations;

namespace WellaLio;

/// <summary>
/// <para>
/// What is the registration code? <see href="https://finance.gov.sk/sk/financna-politika/danova-politika/kasa-internetu/registracny-kod/"/>
/// </para>
/// </summary>
/// <remarks>
/// The code consists of 16 or 17 digits. Codes starting with <b>888123456</b> are used for integration testing.
/// </remarks>
public sealed class ORPCode : IEquatable<ORPCode>, IComparable<ORPCode>, IDeepCloneable<ORPCode>, ICloneable, IEnumerable<char>
{
    /// <summary>
    /// These constants mirror the repetition bounds in Format, but IsValid uses only the pattern,
    /// so changing the constants alone has no effect on validation.
    /// </summary>
    public const int MinLength = 16;

    public const int MaxLength = 17;

    /// <summary>
    /// The pattern is anchored and needs 16 or 17 characters, each from 0 to 9, so
    /// "8881234560000000" with 16 digits passes while letters, spaces or 15 digits fail.
    /// </summary>
    public const string Format = @"^[0-9]{16,17}$";

    private const string Prefix = "888123456";

    /// <summary>
    /// This is initialized before _valueComparer because static initializers run in textual order.
    /// That works because the constructor uses only constants, and code that read ValueComparer
    /// during this construction would see null.
    /// </summary>
    private static readonly ORPCode _integration = new("8881234560000000");

    private static readonly StringComparer _valueComparer = StringComparer.Ordinal;

    public static ORPCode Integration => _integration;

    public static StringComparer ValueComparer => _valueComparer;



    private readonly string _value;

    public ORPCode(string value)
    {
        if (value == null) throw new ArgumentNullException(nameof(value));

        ThrowIfInvalid(value);

        _value = value;
    }

    public int Length => _value.Length;


    /// <summary>
    /// Checks whether the specified value is a valid ORP code.
    /// </summary>
    [JetBrains.Annotations.Pure]
    [ContractAnnotation("value:null => false")]
    public static bool IsValid(string value)
    {
        if (value is null) return false;

        return Regex.IsMatch(value, Format);
    }

    private static void ThrowIfInvalid(string s)
    {
        if (IsValid(s) == false) throw new ArgumentException("", "value");
    }



    [JetBrains.Annotations.Pure]
    [return: NotNullIfNotNull("value")]
    public static implicit operator ORPCode(string value)
    {
        if (value is null) return null;

        return new(value);
    }

    [JetBrains.Annotations.Pure]
    [return: NotNullIfNotNull("orpCode")]
    public static implicit operator string(ORPCode orpCode)
    {
        if (orpCode is null) return null;

        return orpCode._value;
    }


    /// <summary>
    /// Checks if it is the test mode - <i>integration</i>.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public bool IsIntegration() => IsIntegration(_value);


    /// <summary>
    /// Checks if it is the <i>production</i> mode.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public bool IsProduction() => !this.IsIntegration();

    /// <summary>
    /// Checks if the specified value represents an <i>integration</i> code (that is, test mode).
    /// </summary>
    [JetBrains.Annotations.Pure]
    [ContractAnnotation("value:null => false")]
    public static bool IsIntegration(string value)
    {
        // Ordinal prefix test that returns false for null; any value starting with those nine
        // digits counts as integration, as the Integration instance does.
        return value?.StartsWith(Prefix, StringComparison.Ordinal) ?? false;
    }


    [JetBrains.Annotations.Pure]
    public override int GetHashCode()
    {
        // Adding the value through ValueComparer keeps the hash consistent with Equals, which uses
        // the same comparer.
        var CODE = new HashCode();

        CODE.Add(_value, ValueComparer);

        return CODE.ToHashCode();
    }

    [JetBrains.Annotations.Pure]
    [ContractAnnotation("obj:null => false")]
    public override bool Equals(object obj) => Equals(obj as ORPCode);

    [JetBrains.Annotations.Pure]
    [ContractAnnotation("other:null => false")]
    public bool Equals(ORPCode other) => Equals(this, other);

    [JetBrains.Annotations.Pure]
    [ContractAnnotation("x:null, y:null => true; x:null, y:notnull => false; x:notnull, y:null => false")]
    public static bool Equals(ORPCode x, ORPCode y)
    {
        if (ReferenceEquals(x, y)) return true;

        if (x is null || y is null) return false;

        // The casts use the implicit string conversion, so this compares the stored values
        // ordinally.
        return ValueComparer.Equals((string)x, (string)y);
    }


    [JetBrains.Annotations.Pure]
    [ContractAnnotation("x:null => true")]
    public static bool operator ==(ORPCode x, ORPCode y) => Equals(x, y);


    [JetBrains.Annotations.Pure]
    [ContractAnnotation("x:notnull => true")]
    public static bool operator !=(ORPCode x, ORPCode y) => !Equals(x, y);


    /// <summary>
    /// Porovná inštanciu s iným objektom a vráti odpoveď, či je vačšia.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public int CompareTo(ORPCode other)
    {
        // A null other sorts before this instance; otherwise ordering is by text, so
        // "9000000000000000" (16 digits) sorts after "10000000000000000" (17 digits) because '9'
        // is greater than '1'.
        if (other == null) return +1;

        return ValueComparer.Compare(_value, other._value);
    }


    [JetBrains.Annotations.Pure]
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public override string ToString() => _value;

    [JetBrains.Annotations.Pure]
    public ORPCode DeepClone() => new(_value);


    [JetBrains.Annotations.Pure]
    object IDeepCloneable.DeepClone() => DeepClone();

    [JetBrains.Annotations.Pure]
    object ICloneable.Clone() => DeepClone();

    [JetBrains.Annotations.Pure]
    public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();

    [JetBrains.Annotations.Pure]
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Lets hash-based collections key on either ORPCode or string with the type's ordinal rule,
    /// and Instance exposes one shared comparer.
    /// </summary>
    public sealed class EqualityComparer : IEqualityComparer<ORPCode>, IEqualityComparer<string>
    {
        private static readonly EqualityComparer _instance = new EqualityComparer();


        public bool Equals(ORPCode x, ORPCode y) => ORPCode.Equals(x, y);

        [JetBrains.Annotations.Pure]
        public int GetHashCode(ORPCode cashRegisterCode) => cashRegisterCode?.GetHashCode() ?? 0;


        public bool Equals(string x, string y) => ValueComparer.Equals(x, y);

        [JetBrains.Annotations.Pure]
        public int GetHashCode(string obj) => ValueComparer.GetHashCode(obj);


        public static ORPCode.EqualityComparer Instance => EqualityComparer._instance;
    }
}
