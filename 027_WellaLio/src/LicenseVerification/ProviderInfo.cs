namespace LicenseVerification;

internal sealed class ProviderInfo
{
}
