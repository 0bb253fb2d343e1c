using System;
using WellaLio.Resources;
using Utilities;

namespace WellaLio;

/// <summary>
/// Represents address of the cash register location in the format as it is written in the final receipt.
/// </summary>
public sealed class CashRegisterOtherLocation : WellaLio.Core.Data.Text
{
    /// <summary>
    /// Minimum length in characters of a text.
    /// </summary>
    public const byte MinLength = 1;

    /// <summary>
    /// Maximum length in characters of a text.
    /// </summary>
    public const byte MaxLength = 255;

    /// <summary>
    /// Initializes a new instance of the <see cref="CashRegisterOtherLocation"/> type.
    /// </summary>
    /// <param name="value">A value to use for the new instance.</param>
    /// <exception cref="System.ArgumentNullException">
    /// Gets thrown when <paramref name="value"/> is <see langword="null"/>.
    /// </exception>
    /// <exception cref="System.ArgumentException">
    /// Gets thrown when <paramref name="value"/> is in empty or is containing only white space characters or
    /// isn't a valid value.
    /// </exception>
    /// <exception cref="System.ArgumentOutOfRangeException">
    /// Gets thrown when <paramref name="value"/> lenght is out of range. <see cref="MinLength"/>-<see cref="MaxLength"/>
    /// </exception>
    public CashRegisterOtherLocation(string value)
        : base(value)
    {
        // The base constructor has already run by this point, so it receives the value before this
        // null check.
        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        // The value must be 1 to 255 characters long with no control characters. A bad length and
        // a control character both end in the same ArgumentException.
        Validate(value);
    }

    /// <summary>
    /// Determines whether a specified value is valid.
    /// </summary>
    /// <param name="value">A value to validate.</param>
    /// <returns>
    /// <see langword="true"/> when specified value is valid, otherwise <see langword="false"/>.
    /// </returns>
    public static bool IsValid(string? value)
        => value is { Length: >= MinLength and <= MaxLength } && !Utilities.StringExtensions.HasControlCharacters(value);

    /// <summary>
    /// Validates the specified string.
    /// </summary>
    /// <param name="s">String to validate.</param>
    /// <exception cref="System.ArgumentException">Thrown when string is out of range.</exception>
    private static void Validate(string s)
    {
        if (!IsValid(s))
        {
            throw new ArgumentException(ValidationMessages.OtherLocationHasInvalidFormat, nameof(s));
        }
    }

    /// <summary>
    /// Casts string to <see cref="CashRegisterOtherLocation"/>.
    /// </summary>
    /// <param name="value">String to cast.</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="value"/> was <see langword="null"/>.</exception>
    /// <exception cref="System.ArgumentException">
    /// <paramref name="value"/> is out of range or contains invalid characters.
    /// </exception>
    public static implicit operator CashRegisterOtherLocation?(string? value)
    {
        // Null maps to null instead of throwing, so a nullable string passes through the
        // conversion. An empty string still reaches the constructor and throws.
        if (value is null)
        {
            return null;
        }

        return new CashRegisterOtherLocation(value);
    }

    /// <summary>
    /// Casts <see cref="CashRegisterOtherLocation"/> to string.
    /// </summary>
    /// <param name="location">Value to cast.</param>
    public static implicit operator string?(CashRegisterOtherLocation? location)
        => location?.Value;
}
