using System;
using WellaLio.Resources;

namespace WellaLio;

/// <summary>A name of UCP certificate.</summary>
public sealed class CertificateAlias : WellaLio.Core.Data.Text
{
    /// <summary>
    /// Minimum length in characters of a text.
    /// </summary>
    public const byte MinLength = 1;

    /// <summary>
    /// Maximum length in characters of a text.
    /// </summary>
    public const byte MaxLength = 50;

    /// <summary>
    /// Initializes a new instance of the <see cref="CertificateAlias"/> type.
    /// </summary>
    /// <param name="alias">Certificate name to use for the new instance.</param>
    public CertificateAlias(string alias)
        : base(alias)
    {
        // The value must be 1 to 50 characters long. Unlike CashRegisterOtherLocation, control
        // characters are not checked.
        Validate(alias);
    }
    
    /// <summary>
    /// Null maps to null. Any other string goes through the constructor, so the conversion can
    /// throw ArgumentException.
    /// </summary>
    public static implicit operator CertificateAlias?(string? name)
        => name is null ? null : new CertificateAlias(name);

    public static implicit operator string?(CertificateAlias? paymentName)
        => paymentName?.Value;

    private static void Validate(string s)
    {
        if (!IsValid(s))
        {
            throw new ArgumentException(ValidationMessages.CertificateNameLargerThan50Characters,
                                        nameof(s));
        }
    }

    /// <summary>Validates the specified string.</summary>
    /// <param name="name">String to validate.</param>
    public new static bool IsValid(string? name) => name is not null && name.Length is >= MinLength and <= MaxLength;

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <returns>A <see cref="CertificateAlias"/> instance that has been deep copied from this instance.</returns>
    internal CertificateAlias Duplicate()
        => new CertificateAlias(Value);
}
