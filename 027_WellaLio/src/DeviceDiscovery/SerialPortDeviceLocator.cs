/*
 * Lists the serial-port devices the injected scanner reports, keeps only those whose vendor and
 * product ids the registry accepts for the serial-port type, and turns each into a DeviceInfo
 * whose location is the port name.
 */
using App.Device;
using WellaLio;
using CyroRex.SerialPort;
using VatRates;

namespace DeviceDiscovery;

internal class SerialPortDeviceLocator : IDeviceV2Scanner
{
    /// <summary>
    /// Shared instance built on the default scanner; the public constructor accepts any other
    /// scanner.
    /// </summary>
    public static readonly SerialPortDeviceLocator Instance = new(SerialPortDeviceScanner.Default);
    
    private readonly ISerialPortDeviceScanner _serialPortDeviceScanner;

    public SerialPortDeviceLocator(ISerialPortDeviceScanner serialPortDeviceScanner)
    {
        _serialPortDeviceScanner = serialPortDeviceScanner;
    }
    
    /// <inheritdoc />
    public IEnumerable<DeviceInfo> GetDevices(StorageRegistry filter)
    {
        // GetConnectedDevices runs at call time, but the registry checks and mapping run only as
        // the result is enumerated.
        return _serialPortDeviceScanner.GetConnectedDevices()
            .Where(s => filter.IsRegistered(DeviceType.SerialPort, s.VendorId, s.ProductId))
            .Select(s => new DeviceInfo(DeviceType.SerialPort, s.VendorId, s.ProductId, s.VendorName, s.ProductName, s.SerialPortName));
    }
}
