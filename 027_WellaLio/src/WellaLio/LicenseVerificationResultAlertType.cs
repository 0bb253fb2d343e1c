namespace WellaLio;

public enum LicenseVerificationResultAlertType
{
    /// <summary>
    /// Error is 0, so default(LicenseVerificationResultAlertType) is Error.
    /// </summary>
    Error,
    Info,
    Warning,
}
