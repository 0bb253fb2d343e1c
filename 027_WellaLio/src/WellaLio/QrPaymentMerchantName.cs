using System;

namespace WellaLio;

/// <summary>
/// The name of the merchant that receives a QR payment: 1 to 70 characters, not only spaces.
/// </summary>
public readonly record struct QrPaymentMerchantName
{
    public const int MaxLength = 70;

    public QrPaymentMerchantName(string value)
    {
        if (!IsValid(value))
        {
            throw new ArgumentException("The merchant name must have 1 to " + MaxLength + " characters.", nameof(value));
        }

        Value = value;
    }

    public string Value { get; }

    public static bool IsValid(string? value) => !string.IsNullOrWhiteSpace(value) && value.Length <= MaxLength;

    public static implicit operator QrPaymentMerchantName(string value) => new(value);

    public static implicit operator string(QrPaymentMerchantName name) => name.Value;

    public override string ToString() => Value;
}
