/*
 * Finds USB serial ports on Linux by reading sysfs. Each ttyUSB or ttyACM entry under
 * /sys/class/tty has its device link resolved to an absolute path. The scanner then climbs that
 * path to the USB device directory holding idVendor and idProduct, and reads the names and hex IDs
 * found there. A port is yielded with its /dev path only when all four attributes are present and
 * the IDs parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace CyroRex.SerialPort.Platforms.Linux;

public sealed class LinuxSerialPortDeviceScanner : ISerialPortDeviceScanner
{
    internal static readonly LinuxSerialPortDeviceScanner Instance = new();

    /// <summary>
    /// Called with a null buffer, so libc allocates the result string; RealPath must release it
    /// with free.
    /// </summary>
    [DllImport("libc", SetLastError = true)]
    private static extern IntPtr realpath(string path, IntPtr resolved);

    [DllImport("libc")]
    private static extern void free(IntPtr ptr);

    /// <summary>
    /// ToList runs the lazy sysfs walk once, so callers get a fixed snapshot.
    /// </summary>
    public IReadOnlyList<ISerialPortDevice> GetConnectedDevices() =>
        EnumerateConnectedDevices().ToList();

    private static IEnumerable<ISerialPortDevice> EnumerateConnectedDevices()
    {
        const string tty = "/sys/class/tty";
        if (!Directory.Exists(tty))
            yield break;

        foreach (var ttyDir in Directory.EnumerateDirectories(tty))
        {
            var ttyName = Path.GetFileName(ttyDir);
            // Other tty kinds, such as ttyS0 or virtual consoles, are skipped.
            if (!ttyName.StartsWith("ttyUSB") && !ttyName.StartsWith("ttyACM"))
                continue;

            var deviceLink = Path.Combine(ttyDir, "device");
            // The device entry is a symlink into the device tree; resolving it gives a real path
            // whose ancestors include the USB device. A broken link yields null and the port is
            // skipped.
            string? deviceReal = RealPath(deviceLink);
            if (deviceReal == null)
                continue;

            string? usbDev = FindUsbDeviceDir(deviceReal);
            if (usbDev == null)
                continue;

            var vendor = ReadAttrOrNull(usbDev, "manufacturer");
            var vidOk = TryReadHexIntAttr(usbDev, "idVendor", out int vid);
            var product = ReadAttrOrNull(usbDev, "product");
            var pidOk = TryReadHexIntAttr(usbDev, "idProduct", out int pid);

            if (vendor is null || !vidOk || product is null || !pidOk)
                continue;

            var devPath = "/dev/" + ttyName;
            yield return new SerialPortDevice(vendor, vid, product, pid, devPath);
        }
    }

    /// <summary>
    /// Walks up from the resolved path, because the tty's own node sits below the USB device that
    /// carries the ID files. It returns null once it passes the filesystem root.
    /// </summary>
    private static string? FindUsbDeviceDir(string start)
    {
        DirectoryInfo? dir = new(start);
        while (dir != null)
        {
            if (File.Exists(Path.Combine(dir.FullName, "idVendor"))
                && File.Exists(Path.Combine(dir.FullName, "idProduct")))
                return dir.FullName;
            dir = dir.Parent;
        }

        return null;
    }

    private static bool TryReadHexIntAttr(string dir, string name, out int value)
    {
        value = 0;
        var s = ReadAttrOrNull(dir, name);
        if (s == null)
            return false;

        // A leading 0x is optional, so both "2341" and "0x2341" parse to 9025. On failure value
        // stays 0 and false is returned.
        if (s.StartsWith("0x"))
            s = s[2..];

        return int.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
    }

    private static string? ReadAttrOrNull(string dir, string name)
    {
        var p = Path.Combine(dir, name);
        // Trim removes the trailing newline that sysfs attribute files end with.
        return File.Exists(p) ? File.ReadAllText(p).Trim() : null;
    }

    private static string? RealPath(string path)
    {
        IntPtr p = realpath(path, IntPtr.Zero);
        if (p == IntPtr.Zero) return null;

        try
        {
            return Marshal.PtrToStringAnsi(p);
        }
        finally
        {
            free(p);
        }
    }
}
