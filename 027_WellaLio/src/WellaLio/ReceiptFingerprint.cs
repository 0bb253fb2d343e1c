/*
 * Holds a receipt fingerprint as five groups of eight uppercase hexadecimal characters joined by
 * hyphens. Create derives one from a signed payload: it decodes the Base64 text, hashes the bytes
 * with SHA-1, writes the 20-byte hash as 40 hex characters and splits them into groups of eight.
 * The constructor then checks the result against the same pattern that guards every other way in.
 * Equality, hashing and ordering ignore letter case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using Utilities;

namespace WellaLio;

/// <summary>
/// SHA1 odtlačok podpísaných údajov.
/// </summary>
public sealed class ReceiptFingerprint : IEquatable<ReceiptFingerprint>, IComparable<ReceiptFingerprint>, IDeepCloneable<ReceiptFingerprint>, ICloneable, IEnumerable<char>
{
    /// <summary>
    /// Fixná dĺžka SHA1 odtlačku.
    /// </summary>
    public const int ValueLength = 44;


    private readonly string _value;

    /// <summary>
    /// Vytvorí <see cref="ReceiptFingerprint"/>.
    /// </summary>
    /// <param name="value">Hodnota odtlačku.</param>
    public ReceiptFingerprint(string value)
    {
        if (value == null) throw new ArgumentNullException(nameof(value));

        ThrowIfInvalid(value);

        _value = value;
    }


    /// <summary>
    /// Dĺžka SHA1 odtlačku.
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
        if (value == null) return false;

        // Only digits and uppercase A to F are allowed, in five groups of eight separated by
        // single hyphens, 44 characters in total, so a lowercase letter or a missing hyphen fails.
        return Regex.IsMatch(value, @"^([A-F0-9]{8}-){4}[A-F0-9]{8}$");
    }

    private static void ThrowIfInvalid(string s)
    {
        if (IsValid(s) is false)
        {
            throw new ArgumentException("", "value");
        }
    }




    [JetBrains.Annotations.Pure]
    public static implicit operator ReceiptFingerprint(string value)
    {
        // Null stays null, and a string that fails the pattern throws ArgumentException from the
        // constructor.
        if (value == null) return null;

        return new(value);
    }

    [JetBrains.Annotations.Pure]
    public static implicit operator string(ReceiptFingerprint okp)
    {
        if (okp is null) return null;

        return okp._value;
    }



    /// <summary>
    /// Upper-casing before hashing keeps the hash in line with the case-insensitive Equals.
    /// </summary>
    [JetBrains.Annotations.Pure]
    public override int GetHashCode() => _value.ToUpperInvariant().GetHashCode();


    [JetBrains.Annotations.Pure]
    [ContractAnnotation("obj:null => false")]
    public override bool Equals(object obj) => Equals(obj as ReceiptFingerprint);


    [JetBrains.Annotations.Pure]
    [ContractAnnotation("other:null => false")]
    public bool Equals(ReceiptFingerprint other) => Equals(this, other);

    [JetBrains.Annotations.Pure]
    [ContractAnnotation("x:null, y:null => true; x:null, y:notnull => false; x:notnull, y:null => false")]
    public static bool Equals(ReceiptFingerprint x, ReceiptFingerprint y)
    {
        if (ReferenceEquals(x, y)) return true;

        if (x is null || y is null) return false;

        // Uses a case-insensitive ordinal comparison, paired with the upper-cased hash above.
        return string.Equals(x._value, y._value, StringComparison.OrdinalIgnoreCase);
    }


    [JetBrains.Annotations.Pure]
    [ContractAnnotation("x:null => true")]
    public static bool operator ==(ReceiptFingerprint x, ReceiptFingerprint y) => Equals(x, y);


    [JetBrains.Annotations.Pure]
    [ContractAnnotation("x:notnull => true")]
    public static bool operator !=(ReceiptFingerprint x, ReceiptFingerprint y) => !Equals(x, y);



    [JetBrains.Annotations.Pure]
    public int CompareTo(ReceiptFingerprint other)
    {
        if (other == null) return +1;

        // Null sorts first; otherwise ordering ignores case, as Equals does.
        return string.Compare(_value, other._value, StringComparison.OrdinalIgnoreCase);
    }



    [JetBrains.Annotations.Pure]
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public override string ToString() => _value;

    [JetBrains.Annotations.Pure]
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public static ReceiptFingerprint Create(SignedPayload pkp)
    {
        // pkp converts implicitly to its string, and Convert.FromBase64String throws for null or
        // non-Base64 text. SHA-1 yields 20 bytes, which become the 40 hex characters
        // FormatAsFingerprint requires.
        return new(FormatAsFingerprint(HexEncoder.ToHexString(Hashing.Sha1Bytes(Convert.FromBase64String(pkp)), true)));
    }


    [JetBrains.Annotations.Pure]
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    private static string FormatAsFingerprint(string s)
    {
        if (s == null) throw new ArgumentNullException(nameof(s));

        // Anything but exactly 40 characters is refused, since only 40 splits into the five groups
        // of eight that the pattern needs.
        if (s.Length != 40) throw new ArgumentException("", nameof(s));

        string[] subparts = StringChunker.SplitIntoChunks(s, 8);

        // Joining the five chunks with "-" adds four hyphens, for 40 + 4 = 44 characters, the
        // length ValueLength names.
        return string.Join("-", subparts);
    }




    [JetBrains.Annotations.Pure]
    public ReceiptFingerprint DeepClone() => new(_value);


    [JetBrains.Annotations.Pure]
    object IDeepCloneable.DeepClone() => DeepClone();

    [JetBrains.Annotations.Pure]
    object ICloneable.Clone() => DeepClone();


    [JetBrains.Annotations.Pure]
    public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();

    [JetBrains.Annotations.Pure]
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
