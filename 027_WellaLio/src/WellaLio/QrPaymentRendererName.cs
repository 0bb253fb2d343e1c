using System;

namespace WellaLio;

/// <summary>
/// The name under which a QR payment renderer (the sender that shows a payment) is registered.
/// </summary>
public readonly record struct QrPaymentRendererName
{
    public QrPaymentRendererName(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            throw new ArgumentException("The renderer name cannot be empty.", nameof(value));
        }

        Value = value;
    }

    public string Value { get; }

    public static explicit operator QrPaymentRendererName(string value) => new(value);

    public override string ToString() => Value;
}
