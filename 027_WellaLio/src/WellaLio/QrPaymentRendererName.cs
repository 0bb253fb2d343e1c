namespace WellaLio;

public sealed class QrPaymentRendererName
{
}
