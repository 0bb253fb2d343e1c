using System;
using WellaLio.Resources;

namespace WellaLio;

/// <summary>Represents legal name of a corporate body.</summary>
public sealed class CorporateBodyFullName : WellaLio.Core.Data.Text
{
    /// <summary>
    /// Minimum length in characters of a text.
    /// </summary>
    public new const ushort MinLength = 1;

    /// <summary>
    /// Maximum length in characters of a text.
    /// </summary>
    public new const ushort MaxLength = 1024;

    /// <summary>
    /// Initializes a new instance of the <see cref="CorporateBodyFullName"/> type.
    /// </summary>
    /// <param name="name">A value to use for the new instance.</param>
    /// <exception cref="System.ArgumentNullException">
    /// Gets thrown when <paramref name="name"/> is <see langword="null"/>.
    /// </exception>
    /// <exception cref="System.ArgumentException">
    /// Gets thrown when <paramref name="name"/> is in empty or is containing only white space characters or
    /// isn't a valid value.
    /// </exception>
    /// <exception cref="System.ArgumentOutOfRangeException">
    /// Gets thrown when <paramref name="name"/> lenght is out of range. <see cref="MinLength"/>-<see cref="MaxLength"/>
    /// </exception>
    public CorporateBodyFullName(string name)
        : base(name)
    {
        // The value must be 1 to 1024 characters long, and control characters are not checked. The
        // limits are ushort because 1024 does not fit in a byte. IsValid treats null as invalid,
        // so a null name ends in ArgumentException here.
        Validate(name);
    }

    /// <summary>
    /// Validates the specified string.
    /// </summary>
    /// <param name="s">String to validate.</param>
    /// <exception cref="System.ArgumentException">Thrown when string is out of range.</exception>
    private static void Validate(string s)
    {
        if (!IsValid(s))
        {
            throw new ArgumentException(ValidationMessages.CorporateBodyFullNameHasInvalidFormat,
                                        nameof(s));
        }
    }

    /// <summary>Determines whether a specified <see langword="string"/> contains specific value.</summary>
    /// <param name="name">The <see langword="string"/> to analyze.</param>
    /// <returns>
    /// <see langword="true"/> if <paramref name="name"/> has valid length, otherwise <see langword="false"/>.
    /// </returns>
    public new static bool IsValid(string? name)
        => name is not null && name.Length is >= MinLength and <= MaxLength;

    /// <summary>Cast string to <see cref="CorporateBodyFullName"/>.</summary>
    /// <param name="name">String to cast.</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="name"/> was <see langword="null"/>.</exception>
    /// <exception cref="System.ArgumentException">
    /// <paramref name="name"/> is out of range or contains invalid characters.
    /// </exception>
    public static implicit operator CorporateBodyFullName?(string? name)
    {
        // Null maps to null instead of throwing. An empty string still reaches the constructor and
        // throws.
        if (name is null)
        {
            return null;
        }

        return new CorporateBodyFullName(name);
    }

    /// <summary>
    /// Deep copies this instance.
    /// </summary>
    /// <returns>A <see cref="CorporateBodyFullName"/> instance that has been deep copied from this instance.</returns>
    internal CorporateBodyFullName Duplicate()
        => new CorporateBodyFullName(Value);

    /// <summary>Cast <see cref="CorporateBodyFullName"/> to string.</summary>
    /// <param name="name">Value to cast.</param>
    public static implicit operator string?(CorporateBodyFullName? name)
        => name?.Value;
}
