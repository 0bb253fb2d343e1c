namespace WellaLio.Configuration.DTOs;

internal enum QrPaymentEnvironment
{
    Integration,
    Production,
}
