/*
 * Wraps print spooler functions from winspool.drv in boolean Try methods, and each method returns
 * true when the native call returns nonzero. Every import uses the Unicode character set.
 * DocumentInfo's layout takes the same setting through DrvCharSet, so its strings marshal as wide
 * strings that match the imports. The handle from TryOpenPrinter is passed to each later call.
 */
using System;
using System.Runtime.InteropServices;

namespace CyroRex.PrintSpooler
{
    internal sealed class WinSpoolDriver
    {
        /// <summary>
        /// Shared with DocumentInfo's StructLayout so that the struct and the imports always agree
        /// on string width.
        /// </summary>
        public const CharSet DrvCharSet = CharSet.Unicode;

        /// <summary>
        /// ExactSpelling is false, so with the Unicode charset the runtime can bind the W-suffixed
        /// export. The int pDefault of 0 is passed as a null pointer, so no printer defaults are
        /// given.
        /// </summary>
        [DllImport("winspool.drv", ExactSpelling = false, CharSet = DrvCharSet, CallingConvention = CallingConvention.StdCall)]
        private static extern int OpenPrinter(string pPrinterName, out IntPtr phPrinter, int pDefault);

        [DllImport("winspool.drv", ExactSpelling = false, CharSet = DrvCharSet, CallingConvention = CallingConvention.StdCall, EntryPoint = "StartDocPrinter")]
        private static extern int StartDocPrinter(IntPtr hPrinter, int Level, ref DocumentInfo pDocInfo);

        /// <summary>
        /// ExactSpelling is true because this and the remaining functions take no strings and are
        /// exported under their plain names.
        /// </summary>
        [DllImport("winspool.drv", ExactSpelling = true, CharSet = DrvCharSet, CallingConvention = CallingConvention.StdCall, EntryPoint = "StartPagePrinter")]
        private static extern int StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", ExactSpelling = true, CharSet = DrvCharSet, CallingConvention = CallingConvention.StdCall, EntryPoint = "WritePrinter")]
        private static extern int WritePrinter(IntPtr hPrinter, byte[] data, int buf, ref int pcWritten);

        [DllImport("winspool.drv", ExactSpelling = true, CharSet = DrvCharSet, CallingConvention = CallingConvention.StdCall, EntryPoint = "EndPagePrinter")]
        private static extern int EndPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", ExactSpelling = true, CharSet = DrvCharSet, CallingConvention = CallingConvention.StdCall, EntryPoint = "EndDocPrinter")]
        private static extern int EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", ExactSpelling = true, CharSet = DrvCharSet, CallingConvention = CallingConvention.StdCall, EntryPoint = "ClosePrinter")]
        private static extern int ClosePrinter(IntPtr hPrinter);

        public static bool TryOpenPrinter(string printerName, out IntPtr printer)
        {
            // Reset to zero first so that a failed open hands back a zero handle.
            printer = default(IntPtr);
            return OpenPrinter(printerName, out printer, 0) != 0;
        }

        public static bool TryStartDocPrinter(IntPtr printer, ref DocumentInfo documentInfo)
        {
            // Level 1 tells the spooler that pDocInfo is the three-string layout that DocumentInfo
            // mirrors.
            const int documentInfoLevel = 1;

            return StartDocPrinter(printer, documentInfoLevel, ref documentInfo) != 0;
        }

        public static bool TryStartDocumentPage(IntPtr printer)
        {
            return StartPagePrinter(printer) != 0;
        }

        public static bool TryWriteDocumentPage(IntPtr printer, byte[] bytesToWrite, ref int bytesWritten)
        {
            // The whole buffer is written in one call, and bytesWritten receives the count the
            // spooler accepted. A null buffer would throw at .Length, so callers check for null
            // first.
            return WritePrinter(printer, bytesToWrite, bytesToWrite.Length, ref bytesWritten) != 0;
        }

        internal static bool TryEndPagePrinter(IntPtr printer)
        {
            return EndPagePrinter(printer) != 0;
        }

        internal static bool TryEndDocument(IntPtr printer)
        {
            return EndDocPrinter(printer) != 0;
        }

        internal static bool TryClosePrinter(IntPtr printer)
        {
            return ClosePrinter(printer) != 0;
        }
    }
}
