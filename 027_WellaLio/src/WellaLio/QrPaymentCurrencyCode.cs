namespace WellaLio;

/// <summary>
/// ISO 4217 code of the currency a QR payment is made in.
/// </summary>
public readonly record struct QrPaymentCurrencyCode(string Value)
{
    public static QrPaymentCurrencyCode EUR { get; } = new("EUR");

    public override string ToString() => Value;
}
