using CyroRex.SerialPort;

namespace LicenseVerification;

/// <summary>
/// A USB device connected through a serial port: its vendor and product ids and the name of its port.
/// </summary>
internal sealed class UsbDeviceInfo
{
    public UsbDeviceInfo(ISerialPortDevice device)
    {
        if (device is null)
        {
            throw new ArgumentNullException(nameof(device));
        }

        VendorId = device.VendorId;
        ProductId = device.ProductId;
        PortName = device.SerialPortName;
    }

    public int VendorId { get; }

    public int ProductId { get; }

    public string PortName { get; }
}
