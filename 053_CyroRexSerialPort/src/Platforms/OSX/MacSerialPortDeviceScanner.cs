/*
 * Builds the macOS device list from the USB communication devices that the IOKit wrapper reports.
 * Each one is copied field by field into a SerialPortDevice, in the order given, with no
 * filtering.
 */
using System.Collections.Generic;
using System.Runtime.Versioning;
using CyroRex.Mac.IOKit;

namespace CyroRex.SerialPort.Platforms.OSX
{
    [SupportedOSPlatform("macos")]
    public sealed class MacSerialPortDeviceScanner : ISerialPortDeviceScanner
    {
        internal static readonly MacSerialPortDeviceScanner Instance = new MacSerialPortDeviceScanner();

        public IReadOnlyList<ISerialPortDevice> GetConnectedDevices()
        {
            var devices = CyroRex.Mac.IOKit.SerialPort.GetUSBCommunicationDevices();

            // Presized to the source count, since every source device yields exactly one entry.
            var result = new List<SerialPortDevice>(capacity: devices.Count);

            foreach (var device in devices)
            {
                var serialPortDevice = CreateSerialPortDevice(device);
                result.Add(serialPortDevice);
            }

            return result;
        }

        private static SerialPortDevice CreateSerialPortDevice(USBCommunicationDevice device)
        {
            return new SerialPortDevice(
                device.VendorString,
                device.VendorID,
                device.ProductString,
                device.ProductID,
                device.ComName);
        }
    }
}
