/*
 * Holds signed receipt data as a 344-character Base64 string and builds it from a receipt context.
 * Create joins the DIC, cash register code, receipt type text, receipt number, timestamp and
 * amount with semicolons. It then hashes the UTF-8 bytes with SHA-256, signs the hash with the
 * given certificate and Base64-encodes the signature, after which the constructor checks the
 * encoding and length. Equality, hashing and ordering are ordinal, and ReceiptFingerprint.Create
 * consumes the value this type produces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using WellaLio.Validation;
using Utilities;
using WellaLio.Core.Data;

namespace WellaLio;

/// <summary>
/// Podpísané údaje dokladu.
/// </summary>
/// <remarks>
/// BASE64 kódovaný reťazec s dĺžkou 344 znakov.
/// </remarks>
public sealed class SignedPayload : IEquatable<SignedPayload>, IComparable<SignedPayload>, IDeepCloneable<SignedPayload>, ICloneable, IEnumerable<char>
{
    /// <summary>
    /// Fixná dĺžka podpísaných údajov.
    /// </summary>
    public const ushort ValueLength = 344;


    private readonly string _value;

    /// <summary>
    /// Vytvorí <see cref="SignedPayload"/>.
    /// </summary>
    /// <param name="value">Hodnota podpísaných údajov.</param>
    public SignedPayload(string value)
    {
        if (value == null) throw new ArgumentNullException(nameof(value));

        ThrowIfInvalid(value);

        _value = value;
    }


    /// <summary>
    /// Dĺžka podpísaných údajov.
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
        // A null argument throws ArgumentNullException instead of returning false. The constructor
        // checks for null first, so only direct callers of IsValid reach this throw.
        if (value == null) throw new ArgumentNullException(nameof(value));

        bool isOk1 = Core.Helpers.ValidationHelper.IsBase64(value);

        // Both checks always run. A 256-byte signature encodes to 86 four-character Base64 blocks,
        // which is 344 characters and the only length accepted.
        bool isOk2 = value.Length == ValueLength;

        return isOk1 && isOk2;
    }

    private static void ThrowIfInvalid(string s)
    {
        if (IsValid(s) is false) throw new ArgumentException("", "value");
    }




    [JetBrains.Annotations.Pure]
    public static implicit operator SignedPayload(string value)
    {
        // Null stays null, and invalid text throws ArgumentException from the constructor.
        if (value == null) return null;

        return new(value);
    }

    [JetBrains.Annotations.Pure]
    public static implicit operator string(SignedPayload pkp)
    {
        if (pkp is null) return null;

        return pkp._value;
    }


    [JetBrains.Annotations.Pure]
    public override int GetHashCode()
    {
        var s = new HashCode();

        // Ordinal hashing matches the ordinal Equals below.
        s.Add(_value, StringComparer.Ordinal);

        return s.ToHashCode();
    }

    [JetBrains.Annotations.Pure]
    [ContractAnnotation("obj:null => false")]
    public override bool Equals(object obj) => Equals(obj as SignedPayload);


    [JetBrains.Annotations.Pure]
    [ContractAnnotation("other:null => false")]
    public bool Equals(SignedPayload other) => Equals(this, other);


    [JetBrains.Annotations.Pure]
    [ContractAnnotation("x:null, y:null => true; x:null, y:notnull => false; x:notnull, y:null => false")]
    public static bool Equals(SignedPayload x, SignedPayload y)
    {
        if (ReferenceEquals(x, y)) return true;

        if (x is null || y is null) return false;

        return string.Equals(x._value, y._value, StringComparison.Ordinal);
    }



    [JetBrains.Annotations.Pure]
    [ContractAnnotation("x:null => true")]
    public static bool operator ==(SignedPayload x, SignedPayload y) => Equals(x, y);

    [JetBrains.Annotations.Pure]
    [ContractAnnotation("x:notnull => true")]
    public static bool operator !=(SignedPayload x, SignedPayload y) => !Equals(x, y);




    [JetBrains.Annotations.Pure]
    public int CompareTo(SignedPayload other)
    {
        // Null sorts first; otherwise values use plain ordinal order.
        if (other == null) return +1;

        return string.Compare(_value, other._value, StringComparison.Ordinal);
    }



    [JetBrains.Annotations.Pure]
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public override string ToString() => _value;

    [JetBrains.Annotations.Pure]
    public SignedPayload DeepClone() => new(_value);

    [JetBrains.Annotations.Pure]
    object IDeepCloneable.DeepClone() => DeepClone();

    [JetBrains.Annotations.Pure]
    object ICloneable.Clone() => DeepClone();

    [JetBrains.Annotations.Pure]
    public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();

    [JetBrains.Annotations.Pure]
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();



    [JetBrains.Annotations.Pure]
    [return: System.Diagnostics.CodeAnalysis.NotNull]
    public static SignedPayload Create(GeneratePKPContext context, Certificate certificate)
    {
        // Both arguments are checked before any hashing, so a missing certificate fails at once
        // with ArgumentNullException.
        if (context == null) throw new ArgumentNullException(nameof(context));
        if (certificate == null) throw new ArgumentNullException(nameof(certificate));

        var encoding = System.Text.Encoding.UTF8;

        // The signature covers the SHA-256 hash of the UTF-8 bytes of the joined text, not the
        // text itself, so any change in field order, separator or encoding changes the result.
        byte[] data = Hashing.Sha256BytesFromString(Stringfy(context), encoding);

        // Whatever certificate.Sign returns is Base64-encoded and must pass IsValid, so a
        // signature of another size throws ArgumentException here.
        return new(Convert.ToBase64String(certificate.Sign(data)));
    }


    private static string Stringfy(GeneratePKPContext s)
    {
        if (s == null) throw new ArgumentNullException(nameof(s));

        // The timestamp, type text and amount are turned into strings first, and the argument
        // order below fixes the sequence of fields that gets signed.
        string d = DateTimeUtil.FormatTimestamp(s.Receipt.CreatedAt);
        string t = Stringify(s.Receipt.Type);
        string f = s.Receipt.Amount.ToString();

        // Produces text shaped like DIC;code;PokladnicnyDoklad;number;timestamp;amount, and
        // string.Join writes any null item as an empty string.
        return string.Join(
            ";",
            s.DIC,
            s.Receipt.CashRegisterCode,
            t,
            s.Receipt.Number,
            d,
            f
        );
    }


    [JetBrains.Annotations.Pure]
    public static string Stringify(ReceiptType receiptType)
    {
        switch (receiptType)
        {
            // Cash register and paragon receipts share one text, as do the two invoice kinds
            // below.
            case ReceiptType.CashRegister:
            case ReceiptType.Paragon:
                return "PokladnicnyDoklad";

            case ReceiptType.Invoice:
            case ReceiptType.InvoiceParagon:
                return "FakturaDoklad";

            case ReceiptType.Invalid:
                return "Neplatny";

            case ReceiptType.Withdraw:
                return "Vyber";

            case ReceiptType.Deposit:
                return "Vklad";

            default:
                // Any other enum value, including an undefined number cast to ReceiptType, throws.
                throw new ArgumentOutOfRangeException("Unknown ReceiptType value.");
        }
    }
}
