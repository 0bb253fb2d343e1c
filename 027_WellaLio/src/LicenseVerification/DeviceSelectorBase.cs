namespace LicenseVerification;

internal abstract class DeviceSelectorBase
{
}
