using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using WellaLio.Resources;

namespace WellaLio;

/// <summary>
/// Represents a basic implementation of an e-mail address, based on the definition provided in RFC 5322.
/// </summary>
[TypeConverter(typeof(EmailAddressTypeConverter))]
[DebuggerDisplay("{_value}")]
public readonly struct EmailAddress : IEquatable<EmailAddress>
{
    /// <summary>
    /// default(EmailAddress) holds null, so ToString and the conversion to string return null for
    /// it, and two default values are equal.
    /// </summary>
    private readonly string _value;

    /// <summary>
    /// Private, so instances come only from Parse, TryParse and the conversion from string, all of
    /// which run IsValid first.
    /// </summary>
    private EmailAddress(string s) => _value = s;

    /// <summary>Determines whether the specified string is a valid email address.</summary>
    /// <param name="input">The email address to validate.</param>
    /// <returns>
    /// <see langword="true"/> if email address is valid; otherwise, <see langword="false"/>.
    /// </returns>
    public static bool IsValid(string? input)
    {
        // Null, empty and whitespace-only input are all rejected.
        if (string.IsNullOrWhiteSpace(input))
        {
            return false;
        }

        // The only rule is exactly one '@' that is neither the first nor the last character. "a@b"
        // passes, while "@b", "a@", "a@@b" and "a@b@c" fail. Nothing else about either side is
        // checked.
        var atIndex = input.IndexOf('@');
        return atIndex > 0 && atIndex != input.Length - 1 && atIndex == input.LastIndexOf('@');
    }

    /// <summary>
    /// Create a new <see cref="EmailAddress"/> instance from the specified string.
    /// </summary>
    /// <param name="value">The string to convert.</param>
    public static EmailAddress Parse(string value)
    {
        if (!IsValid(value))
        {
            // The rejected input is embedded in the exception message.
            throw new ArgumentException(ValidationMessages.InvalidEmailAddress + value + ValidationMessages.ParameterName,
                                        nameof(value));
        }

        return new EmailAddress(value);
    }

    /// <summary>
    /// Attempts to convert the specified string representation of an email address to its <see cref="EmailAddress"/> equivalent.
    /// A return value indicates whether the conversion succeeded or failed.
    /// </summary>
    /// <param name="input">A string that contains the value to convert.</param>
    /// <param name="email">
    /// When this method returns, contains the <see cref="EmailAddress"/> value equivalent to the
    /// value contained in input, if the conversion succeeded, or the default value if the conversion failed.
    /// The conversion fails if the input parameter is null or System.String.Empty, or is not
    /// in a valid format.
    /// This parameter is passed uninitialized.
    /// </param>
    /// <returns>
    /// <see langword="true"/> when conversion succeed, otherwise <see langword="false"/>.
    /// </returns>
    public static bool TryParse(string? input, out EmailAddress email)
    {
        if (IsValid(input))
        {
            email = new EmailAddress(input);
            return true;
        }

        // On failure the out value is default, which holds null.
        email = default;
        return false;
    }

    /// <summary>Converts value to string.</summary>
    /// <param name="address">The email address.</param>
    public static implicit operator string(EmailAddress address) => address._value;

    /// <summary>
    /// Goes through Parse, so an invalid or null string throws ArgumentException.
    /// </summary>
    public static implicit operator EmailAddress(string value) => Parse(value);

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents this instance.
    /// </returns>
    public override string ToString() => _value;

    /// <inheritdoc/>
    public static bool operator !=(EmailAddress left, EmailAddress right) => !(left == right);

    /// <inheritdoc/>
    public static bool operator ==(EmailAddress left, EmailAddress right) => left.Equals(right);

    /// <summary>
    /// Hashing and equality are case-sensitive, so "A@x" and "a@x" are different addresses.
    /// </summary>
    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(_value);

    public override bool Equals(object? obj)
        => obj is EmailAddress address && Equals(address);

    /// <inheritdoc/>
    public bool Equals(EmailAddress other)
        => EqualityComparer<string>.Default.Equals(_value, other._value);
}

/// <summary>
/// Represents a type converter for converting string objects to EmailAddress objects, and vice versa.
/// </summary>
public sealed class EmailAddressTypeConverter : TypeConverter
{
    /// <inheritdoc/>
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
        => sourceType == typeof(string);

    /// <inheritdoc/>
    /// <exception cref="ArgumentException"><paramref name="value"/> is not a valid e-mail address.</exception>
    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value)
    {
        // Strings go through Parse and can throw ArgumentException. Null yields null, and any
        // other type goes to the base converter, which throws NotSupportedException.
        if (value is string s)
        {
            return EmailAddress.Parse(s);
        }

        return value is null ? null : base.ConvertFrom(context, culture, value);
    }
}
