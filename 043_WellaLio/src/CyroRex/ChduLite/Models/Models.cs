/*
 * Shared values for ChduLite: block write modes, control characters, drawer pins and error codes.
 * BlockWriteMode and DrawerPin use the same numbers as ChduLiteCommandId's WriteData,
 * WriteDataAndPrint, OpenDrawer and OpenDrawer2, so casting one to the other keeps the code.
 * ErrorCode runs from 0 to 10 in declaration order.
 */
namespace CyroRex.ChduLite.Models
{
    internal enum BlockWriteMode
    {
        Save = 178,
        SaveAndPrint = 179
    }

    internal static class ControlChars
    {
        public const char NUL = '\0';
        public const char STX = '\u0002';
        public const char EOT = '\u0004';
        public const char ACK = '\u0006';
        public const char BEL = '\u0007';
        public const char NAK = '\u0015';
    }

    internal enum DrawerPin
    {
        Pin2 = 18,
        Pin5 = 19
    }

    internal enum ErrorCode
    {
        Unknown = 0,
        Timeout,
        InvalidFrame,
        InvalidCommand,
        InvalidParameter,
        InvalidCrc,
        InvalidReadAddress,
        MemoryLocked,
        HardwareFailure,
        PrinterNotReady,
        Busy
    }
}
