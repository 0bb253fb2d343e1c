using System;

namespace WellaLio;

/// <summary>
/// The message for the recipient of a QR payment: empty (the default) or at most 140 characters.
/// </summary>
public readonly record struct QrPaymentRecipientMessage
{
    public const int MaxLength = 140;

    public QrPaymentRecipientMessage(string? value)
    {
        if (!IsValid(value))
        {
            throw new ArgumentException("The recipient message can have at most " + MaxLength + " characters.", nameof(value));
        }

        Value = string.IsNullOrEmpty(value) ? null : value;
    }

    public string? Value { get; }

    public bool IsEmpty => Value is null;

    public static bool IsValid(string? value) => value is null || value.Length <= MaxLength;

    public static explicit operator QrPaymentRecipientMessage(string? value) => new(value);

    public static explicit operator string?(QrPaymentRecipientMessage message) => message.Value;

    public override string ToString() => Value ?? string.Empty;
}
