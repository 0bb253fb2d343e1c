namespace LicenseVerification;

internal sealed class UsbDeviceInfo
{
}
