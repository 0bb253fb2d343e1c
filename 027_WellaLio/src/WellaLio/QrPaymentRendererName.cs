namespace WellaLio;

internal sealed class QrPaymentRendererName
{
}
