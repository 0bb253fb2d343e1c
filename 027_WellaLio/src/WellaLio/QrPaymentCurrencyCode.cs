namespace WellaLio;

internal sealed class QrPaymentCurrencyCode
{
}
