/*
 * Attaches a memory serial number to a serial device description; the device is required, while
 * the serial number may be null or empty.
 */
using System;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    internal sealed class ChduSerialMemoryInfo
    {
        public ChduSerialMemoryInfo(ChduSerialDeviceInfo deviceInfo, string serialNumber)
        {
            Device = deviceInfo ?? throw new ArgumentNullException(nameof(deviceInfo));
            SerialNumber = serialNumber;
        }

        public ChduSerialDeviceInfo Device { get; }

        public string SerialNumber { get; }
    }
}
