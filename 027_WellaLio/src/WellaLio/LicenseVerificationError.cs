namespace WellaLio;

internal sealed class LicenseVerificationError
{
}
