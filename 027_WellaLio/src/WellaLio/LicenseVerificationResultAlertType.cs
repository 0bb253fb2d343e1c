namespace WellaLio;

internal enum LicenseVerificationResultAlertType
{
    Error,
    Info,
    Warning,
}
