/*
 * Chooses the scanner for the running OS, testing Windows first, then macOS, then Linux. Every
 * access returns that platform's shared instance, and any other OS gets a
 * PlatformNotSupportedException thrown on each access.
 */
using System;
using System.Runtime.InteropServices;
using CyroRex.SerialPort.Platforms.Linux;
using CyroRex.SerialPort.Platforms.OSX;
using CyroRex.SerialPort.Platforms.Windows;

namespace CyroRex.SerialPort
{
    public sealed class SerialPortDeviceScanner
    {
        /// <summary>
        /// The platform check runs on every get; nothing is cached here beyond the scanners' own
        /// static instances.
        /// </summary>
        public static ISerialPortDeviceScanner Default
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return WindowsSerialPortDeviceScanner.Instance;
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    return MacSerialPortDeviceScanner.Instance;
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    return LinuxSerialPortDeviceScanner.Instance;
                }

                throw new PlatformNotSupportedException($"Serial port device scanning is not supported on this platform.");
            }
        }
    }
}
