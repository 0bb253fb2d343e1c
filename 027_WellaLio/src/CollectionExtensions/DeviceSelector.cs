using LicenseVerification;

namespace CollectionExtensions;

/// <summary>
/// Picks the device a storage is connected to from the connected serial devices; the configured port name, if any,
/// is used when the devices cannot be listed.
/// </summary>
internal abstract class DeviceSelector
{
    public abstract string? PortName { get; }

    public abstract UsbDeviceInfo FindDevice(IEnumerable<UsbDeviceInfo> devices);
}
