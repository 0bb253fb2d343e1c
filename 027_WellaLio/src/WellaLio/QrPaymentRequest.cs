namespace WellaLio;

internal sealed class QrPaymentRequest
{
}
