using System;

namespace WellaLio;

/// <summary>
/// Identifier of a QR payment transaction (the end-to-end id the payment server gives it).
/// </summary>
public readonly record struct QrPaymentTransactionId
{
    public QrPaymentTransactionId(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            throw new ArgumentException("The transaction id cannot be empty.", nameof(value));
        }

        Value = value;
    }

    public string Value { get; }

    public static implicit operator QrPaymentTransactionId(string value) => new(value);

    public static implicit operator string(QrPaymentTransactionId id) => id.Value;

    public override string ToString() => Value;
}
