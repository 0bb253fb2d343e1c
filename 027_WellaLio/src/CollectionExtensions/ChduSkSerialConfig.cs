/*
 * Holds the settings for a serial device link. The constructor checks its inputs and then keeps
 * them unchanged, and the path, timeout and baud rate are read back as given. It builds the device
 * selector once from the optional port name, the number 4292 and a product id list.
 */
#nullable enable
using System;
using System.Linq;
using App.Transport;
using LicenseVerification;
using Messages;

namespace CollectionExtensions;

internal sealed class ChduSkSerialConfig
{
    public ChduSkSerialConfig(
        string indexTablePath,
        string? chduSerialPortName,
        TimeSpan chduResponseTimeout,
        int chduPrinterBaudRate)
    {
        // Null, empty or whitespace-only paths throw, so IndexTablePath is never blank.
        if (string.IsNullOrWhiteSpace(indexTablePath))
        {
            throw new ArgumentException(Strings.Or(), Strings.OS());
        }

        // Only zero is rejected; any other value is stored as passed.
        if (chduPrinterBaudRate == 0)
        {
            throw new ArgumentOutOfRangeException(Strings.Os(), Strings.OT());
        }

        this.indexTablePath = indexTablePath;
        // The product id list puts 60000 first, followed by every entry of ProductCatalog.ProductRanges.
        this.serialPortDeviceSelector = new SerialPortFilter(chduSerialPortName, 4292, new[] { 60000 }.Concat(ProductCatalog.ProductRanges).ToArray());
        this.chduResponseTimeout = chduResponseTimeout;
        this.chduPrinterBaudRate = chduPrinterBaudRate;
    }

    private readonly string indexTablePath;
    public string IndexTablePath => this.indexTablePath;

    /// <summary>
    /// Exposed as the base DeviceSelector type, though a SerialPortFilter is built.
    /// </summary>
    private readonly DeviceSelector serialPortDeviceSelector;
    public DeviceSelector SerialPortDeviceSelector => this.serialPortDeviceSelector;

    private readonly TimeSpan chduResponseTimeout;
    public TimeSpan ChduResponseTimeout => this.chduResponseTimeout;

    private readonly int chduPrinterBaudRate;
    public int ChduPrinterBaudRate => this.chduPrinterBaudRate;
}
