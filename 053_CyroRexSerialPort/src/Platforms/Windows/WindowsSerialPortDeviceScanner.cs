/*
 * Lists present Windows serial ports through SetupAPI. It opens a device info set for the ports
 * setup class and walks it by index. For each device it reads manufacturer, friendly name,
 * description, hardware IDs, bus-reported description and the PortName value from the device's
 * hardware registry key. Product and port name each fall back through alternative sources, and any
 * device still missing one of the five fields is skipped. The info set handle is released in a
 * finally block, including when an enumeration error is thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace CyroRex.SerialPort.Platforms.Windows
{
    [SupportedOSPlatform("windows")]
    public sealed class WindowsSerialPortDeviceScanner : ISerialPortDeviceScanner
    {
        /// <summary>
        /// Mutable instance field because it is passed by ref to SetupDiGetClassDevs, which a
        /// readonly field would not allow outside a constructor.
        /// </summary>
        private Guid PortsClassGuid = new Guid("4d36e978-e325-11ce-bfc1-08002be10318");

        internal static WindowsSerialPortDeviceScanner Instance { get; } = new WindowsSerialPortDeviceScanner();

        private const uint DIGCF_PRESENT = 0x00000002;
        private const uint SPDRP_DEVICEDESC = 0x00000000;
        private const uint SPDRP_HARDWAREID = 0x00000001;
        private const uint SPDRP_FRIENDLYNAME = 0x0000000C;
        private const uint SPDRP_MFG = 0x0000000B;

        private const int DICS_FLAG_GLOBAL = 0x00000001; // DiHwProfile
        private const int DIREG_DEV = 0x00000001; // Device key
        private const int KEY_READ = 0x20019; // Registry constants

        private const int ERROR_NO_MORE_ITEMS = 259;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        /// <summary>
        /// Takes exactly four hex digits after VID_ or PID_; for example,
        /// "USB\VID_2341&amp;PID_0043" gives VID 0x2341 = 9025 and PID 0x43 = 67.
        /// </summary>
        private static readonly Regex VidRx = new Regex(@"VID_([0-9A-Fa-f]{4})", RegexOptions.Compiled);
        private static readonly Regex PidRx = new Regex(@"PID_([0-9A-Fa-f]{4})", RegexOptions.Compiled);
        /// <summary>
        /// The value SetupDiGetClassDevs returns on failure; SetupDiOpenDevRegKey uses it too.
        /// </summary>
        private static readonly IntPtr INVALID_HANDLE = new IntPtr(-1);

        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr SetupDiGetClassDevs(ref Guid ClassGuid, string? Enumerator, IntPtr hwndParent, uint Flags);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiEnumDeviceInfo(IntPtr DeviceInfoSet, uint MemberIndex, ref SP_DEVINFO_DATA DeviceInfoData);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool SetupDiGetDeviceRegistryProperty(
            IntPtr DeviceInfoSet,
            ref SP_DEVINFO_DATA DeviceInfoData,
            uint Property,
            out uint PropertyRegDataType,
            byte[]? PropertyBuffer,
            uint PropertyBufferSize,
            out uint RequiredSize);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern IntPtr SetupDiOpenDevRegKey(
            IntPtr DeviceInfoSet,
            ref SP_DEVINFO_DATA DeviceInfoData,
            int Scope,
            int HwProfile,
            int KeyType,
            int samDesired);

        // Modern property API (Vista+)
        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool SetupDiGetDeviceProperty(
            IntPtr DeviceInfoSet,
            ref SP_DEVINFO_DATA DeviceInfoData,
            ref DEVPROPKEY PropertyKey,
            out uint PropertyType,
            byte[]? PropertyBuffer,
            uint PropertyBufferSize,
            out uint RequiredSize,
            uint Flags);

        /// <summary>
        /// Layout must match the native structure; cbSize has to be set before the first
        /// enumeration call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SP_DEVINFO_DATA
        {
            public uint cbSize;
            public Guid ClassGuid;
            public uint DevInst;
            public IntPtr Reserved;
        }

        // Device properties
        [StructLayout(LayoutKind.Sequential)]
        private struct DEVPROPKEY
        {
            public Guid fmtid;
            public uint pid;
        }

        // DEVPKEY_Device_BusReportedDeviceDesc = {540b947e-8b40-45bc-a8a2-6a0b894cbda2}, 4
        private static readonly DEVPROPKEY DEVPKEY_Device_BusReportedDeviceDesc = new DEVPROPKEY
        {
            fmtid = new Guid("540B947E-8B40-45BC-A8A2-6A0B894CBDA2"),
            pid = 4
        };

        public IReadOnlyList<ISerialPortDevice> GetConnectedDevices()
        {
            var list = new List<ISerialPortDevice>();

            // DIGCF_PRESENT limits the set to devices currently attached.
            IntPtr hDevInfo = SetupDiGetClassDevs(ref PortsClassGuid, null, IntPtr.Zero, DIGCF_PRESENT);
            if (hDevInfo == INVALID_HANDLE)
            {
                ThrowLastWin32("SetupDiGetClassDevs");
            }

            try
            {
                // One struct is reused; each SetupDiEnumDeviceInfo call overwrites it with the
                // device at index i.
                var info = new SP_DEVINFO_DATA
                {
                    cbSize = (uint)Marshal.SizeOf<SP_DEVINFO_DATA>()
                };

                // The loop ends at the first index where enumeration returns false, normally
                // because no items remain.
                for (uint i = 0; SetupDiEnumDeviceInfo(hDevInfo, i, ref info); i++)
                {
                    string? manuf = GetRegistryPropertyString(hDevInfo, ref info, SPDRP_MFG);
                    string? friendly = GetRegistryPropertyString(hDevInfo, ref info, SPDRP_FRIENDLYNAME);
                    string? deviceDesc = GetRegistryPropertyString(hDevInfo, ref info, SPDRP_DEVICEDESC);

                    (int? vid, int? pid) = ParseVidPid(GetRegistryMultiSz(hDevInfo, ref info, SPDRP_HARDWAREID));

                    // Prefers the description reported by the USB bus, then the driver
                    // description, then the friendly name.
                    string? product = GetDevicePropertyString(hDevInfo, ref info, DEVPKEY_Device_BusReportedDeviceDesc)
                                      ?? deviceDesc
                                      ?? friendly;

                    // A registry PortName is tried first; otherwise a "(COMn)" suffix is taken
                    // from the friendly name.
                    string? comName = ReadPortNameFromDevRegKey(hDevInfo, ref info)
                                       ?? ParseComFromFriendly(friendly);

                    if (string.IsNullOrWhiteSpace(manuf) ||
                        vid == null ||
                        string.IsNullOrWhiteSpace(product) ||
                        pid == null ||
                        string.IsNullOrWhiteSpace(comName))
                    {
                        continue;
                    }

                    list.Add(new SerialPortDevice(manuf, vid.Value, product, pid.Value, comName));
                }

                // Read right after the failing enumeration call, so that a normal end
                // (ERROR_NO_MORE_ITEMS, or 0) can be told apart from a real failure. Devices
                // collected before a failure are discarded by the throw.
                int last = Marshal.GetLastWin32Error();
                if (last != ERROR_NO_MORE_ITEMS && last != 0)
                {
                    throw new Win32Exception(last);
                }
            }
            finally
            {
                SetupDiDestroyDeviceInfoList(hDevInfo);
            }

            return list;
        }

        /// <summary>
        /// Scans every hardware ID string and keeps the first VID and the first PID found, which
        /// may come from different strings. It stops as soon as both are set; either stays null if
        /// no string matches.
        /// </summary>
        private static (int? vid, int? pid) ParseVidPid(IEnumerable<string> ids)
        {
            int? vid = null;
            int? pid = null;

            foreach (var id in ids)
            {
                if (string.IsNullOrWhiteSpace(id))
                    continue;

                var mVid = VidRx.Match(id);
                if (mVid.Success && int.TryParse(mVid.Groups[1].Value, NumberStyles.HexNumber, null,
                    out var v))
                {
                    vid ??= v;
                }

                var mPid = PidRx.Match(id);
                if (mPid.Success && int.TryParse(mPid.Groups[1].Value, NumberStyles.HexNumber, null, out var p))
                {
                    pid ??= p;
                }

                if (vid != null && pid != null)
                    break;
            }

            return (vid, pid);
        }

        /// <summary>
        /// Uses a two-call pattern. The first call with a null buffer only reports the required
        /// byte size, and a size of 0 means the property is absent. The second call fills the
        /// buffer, which is decoded as UTF-16.
        /// </summary>
        private static string? GetRegistryPropertyString(IntPtr hDevInfo, ref SP_DEVINFO_DATA info, uint property)
        {
            uint req = 0;
            uint type = 0; // REG_*
            // The result is ignored because this sizing call is expected to fail for lack of a
            // buffer; only req matters.
            _ = SetupDiGetDeviceRegistryProperty(hDevInfo, ref info, property, out type, null, 0u, out req);
            if (req == 0) return null;

            var buf = new byte[req];
            if (!SetupDiGetDeviceRegistryProperty(hDevInfo, ref info, property, out type, buf, (uint)buf.Length, out req))
            {
                return null;
            }

            return DecodeUnicodeBuffer(buf, req);
        }

        /// <summary>
        /// Same two-call pattern for REG_MULTI_SZ values. An empty array rather than null lets
        /// ParseVidPid loop over nothing.
        /// </summary>
        private static string[] GetRegistryMultiSz(IntPtr hDevInfo, ref SP_DEVINFO_DATA info, uint property)
        {
            uint req = 0;
            uint type = 0; // REG_*
            _ = SetupDiGetDeviceRegistryProperty(hDevInfo, ref info, property, out type, null, 0u, out req);
            if (req == 0) return Array.Empty<string>();

            var buf = new byte[req];
            if (!SetupDiGetDeviceRegistryProperty(hDevInfo, ref info, property, out type, buf, (uint)buf.Length, out req))
            {
                return Array.Empty<string>();
            }

            return DecodeBufferToMultiSz(buf, req);
        }

        private static string? GetDevicePropertyString(IntPtr hDevInfo, ref SP_DEVINFO_DATA info, DEVPROPKEY key)
        {
            uint req = 0, type = 0;
            // Unlike the registry variant, the error is checked here: only
            // ERROR_INSUFFICIENT_BUFFER means the property exists and the read can go on.
            if (!SetupDiGetDeviceProperty(hDevInfo, ref info, ref key, out type, null, 0, out req, 0) &&
                Marshal.GetLastWin32Error() != ERROR_INSUFFICIENT_BUFFER)
            {
                return null;
            }

            if (req == 0) return null;

            var buf = new byte[req];
            if (!SetupDiGetDeviceProperty(hDevInfo, ref info, ref key, out type, buf, (uint)buf.Length, out req, 0))
            {
                return null;
            }

            return DecodeUnicodeBuffer(buf, req);
        }

        /// <summary>
        /// Opens the device's hardware registry key read-only. It returns the PortName string if
        /// there is one, and otherwise the first binary value that decodes to text starting with
        /// COM. Any exception yields null.
        /// </summary>
        private static string? ReadPortNameFromDevRegKey(IntPtr hDevInfo, ref SP_DEVINFO_DATA devInfo)
        {
            IntPtr hKey = SetupDiOpenDevRegKey(hDevInfo, ref devInfo, DICS_FLAG_GLOBAL, 0, DIREG_DEV, KEY_READ);
            if (hKey == IntPtr.Zero || hKey == INVALID_HANDLE) return null;

            try
            {
                // The safe handle owns hKey, so disposing it closes the key opened by
                // SetupDiOpenDevRegKey.
                using var safe = new SafeRegistryHandle(hKey, ownsHandle: true);
                using var rk = RegistryKey.FromHandle(safe);

                if (rk.GetValue("PortName") is string direct && !string.IsNullOrWhiteSpace(direct))
                    return direct;

                foreach (var vn in rk.GetValueNames())
                {
                    // Only REG_BINARY values arrive as byte[]; string-typed values other than
                    // PortName are not inspected.
                    if (rk.GetValue(vn) is byte[] data)
                    {
                        string? s = DecodeBufferToString(data, (uint)data.Length, preferUnicodeHeuristic: true);
                        if (!string.IsNullOrWhiteSpace(s) && s.StartsWith("COM", StringComparison.OrdinalIgnoreCase))
                            return s;
                    }
                }
            }
            catch
            {
                // ignore
            }

            return null;
        }

        private static string? ParseComFromFriendly(string? friendly)
        {
            if (string.IsNullOrWhiteSpace(friendly))
                return null;

            // Ends with "(COMx)"
            var m = Regex.Match(friendly, @"\((COM[0-9]{1,4})\)$", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>
        /// Treats a zero second byte as a sign of UTF-16LE, since an ASCII character encoded in
        /// UTF-16LE has a zero high byte. With preferUnicodeHeuristic set and that sign present, it
        /// decodes as UTF-16 at once. Otherwise it strips trailing NULs and decodes with the
        /// default ANSI code page. It retries as UTF-16 if that produced replacement characters and
        /// the sign was present.
        /// </summary>
        private static string? DecodeBufferToString(byte[] buffer, uint bytesUsed, bool preferUnicodeHeuristic)
        {
            if (buffer == null || buffer.Length == 0 || bytesUsed == 0) return null;
            int len = (int)Math.Min(buffer.Length, bytesUsed);

            // For example, bytes 43 00 4F 00 4D 00 ("COM" in UTF-16LE) set this flag, while ANSI
            // "COM" (43 4F 4D) does not.
            bool hasUnicodeIndicator = len >= 2 && buffer[1] == 0;
            if (preferUnicodeHeuristic && hasUnicodeIndicator)
            {
                return DecodeUnicodeBuffer(buffer, (uint)len);
            }

            try
            {
                int end = len;
                while (end > 0 && buffer[end - 1] == 0) end--;
                // A buffer made only of NULs decodes to an empty string rather than null.
                if (end <= 0) return string.Empty;

                string ansi = Encoding.Default.GetString(buffer, 0, end).TrimEnd('\0');

                if (StringContainsReplacementChar(ansi) && hasUnicodeIndicator)
                {
                    return DecodeUnicodeBuffer(buffer, (uint)len);
                }

                return ansi;
            }
            catch
            {
                // Fallback in case default codepage decode fails
                return DecodeUnicodeBuffer(buffer, (uint)len);
            }
        }

        /// <summary>
        /// Converts a byte count from the API into a string: one two-byte UTF-16 terminator is
        /// dropped and an odd trailing byte is ignored. For example, "COM3" plus its terminator is
        /// 10 bytes, cut to 8 and decoded as 4 characters. TrimEnd then removes any further NUL
        /// characters.
        /// </summary>
        private static string DecodeUnicodeBuffer(byte[] buffer, uint bytesUsed)
        {
            if (buffer == null || bytesUsed == 0) return string.Empty;
            int len = (int)Math.Min(buffer.Length, bytesUsed);

            // Drop trailing double-NUL
            if (len >= 2 && buffer[len - 1] == 0 && buffer[len - 2] == 0)
                len -= 2;

            if (len <= 0) return string.Empty;

            // Ensure even length for UTF-16 decode
            if ((len & 1) != 0) len -= 1;

            return Encoding.Unicode.GetString(buffer, 0, len).TrimEnd('\0');
        }

        /// <summary>
        /// Splits a REG_MULTI_SZ buffer into its strings, using the same zero-second-byte test to
        /// pick UTF-16 or ANSI. For example, UTF-16 "A\0B\0\0" becomes ["A", "B"]; empty entries
        /// left by extra terminators are removed.
        /// </summary>
        private static string[] DecodeBufferToMultiSz(byte[] buffer, uint bytesUsed)
        {
            if (buffer == null || bytesUsed == 0) return Array.Empty<string>();
            int len = (int)Math.Min(buffer.Length, bytesUsed);

            bool hasUnicodeIndicator = len >= 2 && buffer[1] == 0;

            if (hasUnicodeIndicator)
            {
                if (len >= 2 && buffer[len - 1] == 0 && buffer[len - 2] == 0)
                    len -= 2;

                if (len <= 0) return Array.Empty<string>();

                var uni = Encoding.Unicode.GetString(buffer, 0, len);
                return uni.Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                int end = len;
                while (end > 0 && buffer[end - 1] == 0) end--;
                if (end <= 0) return Array.Empty<string>();

                var ansi = Encoding.Default.GetString(buffer, 0, end);
                return ansi.Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>
        /// U+FFFD is what the decoder substitutes for byte sequences it cannot map, so its presence
        /// marks a failed ANSI decode.
        /// </summary>
        private static bool StringContainsReplacementChar(string s)
        {
            if (string.IsNullOrEmpty(s)) return false;
            return s.IndexOf('\uFFFD') >= 0; // �
        }

        /// <summary>
        /// Reads the error code straight away so no later call can overwrite it; error 5, for
        /// example, is reported as "0x00000005".
        /// </summary>
        private static void ThrowLastWin32(string api)
        {
            int err = Marshal.GetLastWin32Error();
            throw new Win32Exception(err, $"{api} failed with 0x{err:X8}");
        }
    }
}
