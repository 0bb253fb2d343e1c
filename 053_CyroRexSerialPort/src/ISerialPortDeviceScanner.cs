/*
 * Defines the device description every scanner reports (vendor and product names and numeric IDs
 * plus the OS port name) and the one-call scanning contract.
 */
using System.Collections.Generic;

namespace CyroRex.SerialPort
{
    public interface IDevice
    {
        string VendorName { get; }

        int VendorId { get; }

        string ProductName { get; }

        int ProductId { get; }
    }


    public interface ISerialPortDevice : IDevice
    { 
        string SerialPortName { get; }
    }

    public interface ISerialPortDeviceScanner
    {
        /// <summary>
        /// Returns a snapshot list of the devices found at the time of the call.
        /// </summary>
        IReadOnlyList<ISerialPortDevice> GetConnectedDevices();
    }
}
