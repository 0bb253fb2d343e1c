namespace WellaLio.Configuration.DTOs;

public enum QrPaymentEnvironment
{
    Integration,
    Production,
}
