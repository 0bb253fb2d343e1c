namespace WellaLio;

internal sealed class QrPaymentsConfiguration
{
}
