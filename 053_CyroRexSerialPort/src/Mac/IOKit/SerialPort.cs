using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;

namespace CyroRex.Mac.IOKit
{
    /// <summary>
    /// Lists the serial ports that belong to USB devices, through the IOKit registry: every
    /// IOSerialBSDClient service gives its callout device, and its parents in the IOService plane
    /// give the USB vendor and product.
    /// </summary>
    [SupportedOSPlatform("macos")]
    public static class SerialPort
    {
        private const string IOKitLibrary = "/System/Library/Frameworks/IOKit.framework/IOKit";
        private const string CoreFoundationLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

        /// <summary>
        /// These flags are combined so that a search also walks the parents of the entry, up the
        /// whole chain.
        /// </summary>
        private const uint kIORegistryIterateRecursively = 1;
        private const uint kIORegistryIterateParents = 2;
        private const uint kCFStringEncodingUTF8 = 0x08000100;
        /// <summary>
        /// CFNumber type that reads the value as a signed 32-bit integer.
        /// </summary>
        private const int kCFNumberSInt32Type = 3;

        public static IReadOnlyList<USBCommunicationDevice> GetUSBCommunicationDevices()
        {
            var result = new List<USBCommunicationDevice>();

            // The matching dictionary is consumed by IOServiceGetMatchingServices.
            IntPtr matching = IOServiceMatching("IOSerialBSDClient");
            // A main port of 0 selects the default. If matching or lookup fails, the result is an
            // empty list rather than an exception.
            if (matching == IntPtr.Zero || IOServiceGetMatchingServices(0, matching, out uint iterator) != 0)
                return result;

            try
            {
                uint service;
                // IOIteratorNext returns 0 once every service has been returned.
                while ((service = IOIteratorNext(iterator)) != 0)
                {
                    try
                    {
                        // Options 0 look only at the service itself. The callout device lives
                        // there, not on a parent.
                        string? comName = GetStringProperty(service, "IOCalloutDevice", 0);
                        // Vendor and product ids are found on a USB ancestor, so these searches
                        // walk the parents.
                        int? vendorId = GetIntProperty(service, "idVendor");
                        int? productId = GetIntProperty(service, "idProduct");

                        // Ports without a USB device among their parents are not USB devices.
                        if (comName == null || vendorId == null || productId == null)
                            continue;

                        // Names are optional. A missing name becomes an empty string instead of
                        // skipping the port.
                        string vendor = GetStringProperty(service, "USB Vendor Name", kIORegistryIterateRecursively | kIORegistryIterateParents) ?? string.Empty;
                        string product = GetStringProperty(service, "USB Product Name", kIORegistryIterateRecursively | kIORegistryIterateParents) ?? string.Empty;

                        result.Add(new USBCommunicationDevice(vendor, vendorId.Value, product, productId.Value, comName));
                    }
                    finally
                    {
                        // This also runs when the port is skipped by continue, so every service is
                        // released.
                        IOObjectRelease(service);
                    }
                }
            }
            finally
            {
                IOObjectRelease(iterator);
            }

            return result;
        }

        private static string? GetStringProperty(uint entry, string key, uint options)
        {
            IntPtr value = SearchProperty(entry, key, options);
            if (value == IntPtr.Zero)
                return null;

            try
            {
                // A property of another type is treated as missing.
                if (CFGetTypeID(value) != CFStringGetTypeID())
                    return null;

                // CFStringGetCString returns false when the string does not fit in the buffer, so
                // longer values come back as null.
                var buffer = new byte[1024];
                if (!CFStringGetCString(value, buffer, buffer.Length, kCFStringEncodingUTF8))
                    return null;

                // The C string ends at the first NUL byte. Bytes after it are not part of the
                // value.
                int length = Array.IndexOf(buffer, (byte)0);
                return Encoding.UTF8.GetString(buffer, 0, length < 0 ? buffer.Length : length);
            }
            finally
            {
                // The value from the search is owned by the caller, so it must be released here on
                // every path.
                CFRelease(value);
            }
        }

        private static int? GetIntProperty(uint entry, string key)
        {
            IntPtr value = SearchProperty(entry, key, kIORegistryIterateRecursively | kIORegistryIterateParents);
            if (value == IntPtr.Zero)
                return null;

            try
            {
                if (CFGetTypeID(value) != CFNumberGetTypeID())
                    return null;

                // CFNumberGetValue returns false when the conversion loses data, and the property
                // then counts as missing.
                return CFNumberGetValue(value, kCFNumberSInt32Type, out int number) ? number : null;
            }
            finally
            {
                CFRelease(value);
            }
        }

        private static IntPtr SearchProperty(uint entry, string key, uint options)
        {
            // The key is created for each lookup and released once the search returns.
            IntPtr cfKey = CFStringCreateWithCString(IntPtr.Zero, key, kCFStringEncodingUTF8);
            try
            {
                return IORegistryEntrySearchCFProperty(entry, "IOService", cfKey, IntPtr.Zero, options);
            }
            finally
            {
                CFRelease(cfKey);
            }
        }

        [DllImport(IOKitLibrary)]
        private static extern IntPtr IOServiceMatching(string name);

        [DllImport(IOKitLibrary)]
        private static extern int IOServiceGetMatchingServices(uint mainPort, IntPtr matching, out uint iterator);

        [DllImport(IOKitLibrary)]
        private static extern uint IOIteratorNext(uint iterator);

        [DllImport(IOKitLibrary)]
        private static extern int IOObjectRelease(uint obj);

        [DllImport(IOKitLibrary)]
        private static extern IntPtr IORegistryEntrySearchCFProperty(uint entry, string plane, IntPtr key, IntPtr allocator, uint options);

        [DllImport(CoreFoundationLibrary)]
        private static extern IntPtr CFStringCreateWithCString(IntPtr allocator, string value, uint encoding);

        [DllImport(CoreFoundationLibrary)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CFStringGetCString(IntPtr value, byte[] buffer, long bufferSize, uint encoding);

        [DllImport(CoreFoundationLibrary)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CFNumberGetValue(IntPtr number, int type, out int value);

        [DllImport(CoreFoundationLibrary)]
        private static extern nuint CFGetTypeID(IntPtr value);

        [DllImport(CoreFoundationLibrary)]
        private static extern nuint CFStringGetTypeID();

        [DllImport(CoreFoundationLibrary)]
        private static extern nuint CFNumberGetTypeID();

        [DllImport(CoreFoundationLibrary)]
        private static extern void CFRelease(IntPtr value);
    }
}
