/*
 * Windows-only record with value equality, holding a serial port name, its description and an
 * optional bus description.
 */
using System.Runtime.Versioning;

namespace CyroRex.SerialPort.Platforms.Windows;

[SupportedOSPlatform("windows")]
public sealed record SerialDeviceInfo(string PortName, string Description, string? BusDescription = null);
