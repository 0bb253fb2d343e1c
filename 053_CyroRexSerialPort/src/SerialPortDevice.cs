/*
 * Record with value equality that ties vendor and product names and numeric IDs to a serial port
 * name.
 */
namespace CyroRex.SerialPort;

public sealed record SerialPortDevice(
    string VendorName, int VendorId, string ProductName, int ProductId, string SerialPortName
) : ISerialPortDevice;
