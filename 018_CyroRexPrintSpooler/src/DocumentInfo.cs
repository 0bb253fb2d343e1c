using System.Runtime.InteropServices;

namespace CyroRex.PrintSpooler
{
    /// <summary>
    /// Field order must stay pDocName, pOutputFile, pDataType to match DOC_INFO_1; reordering
    /// changes the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = WinSpoolDriver.DrvCharSet)]
    internal struct DocumentInfo
    {
        // The name of the document.
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pDocName;

        // The file name of the output once printing to a file, null to prevent printing to a file.
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pOutputFile;

        // Use "RAW" to allow raw data.
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pDataType;
    }
}
