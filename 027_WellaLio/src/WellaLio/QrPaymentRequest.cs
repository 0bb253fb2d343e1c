namespace WellaLio;

public sealed class QrPaymentRequest
{
}
