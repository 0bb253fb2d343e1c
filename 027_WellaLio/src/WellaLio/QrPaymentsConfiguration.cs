namespace WellaLio;

public sealed class QrPaymentsConfiguration
{
}
