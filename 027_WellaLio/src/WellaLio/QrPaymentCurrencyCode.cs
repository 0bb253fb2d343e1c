namespace WellaLio;

public sealed class QrPaymentCurrencyCode
{
}
