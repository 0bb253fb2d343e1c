namespace WellaLio;

internal readonly struct LicenseProvider
{
}
