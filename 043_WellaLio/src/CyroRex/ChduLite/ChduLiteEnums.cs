/*
 * Numeric command codes for the ChduLite device, plus a [Flags] status whose bits 1, 2, 4, 8 and
 * 16 combine; for example 3 means STORAGE_OK | PRINTER_READY.
 */
using System;

namespace CyroRex.ChduLite
{
    internal enum ChduLiteCommandId
    {
        ReadStatus = 90,
        ReadData = 177,
        WriteData = 178,
        WriteDataAndPrint = 179,
        WriteDataAndPrintWithOffset = 180,
        OpenDrawer = 18,
        OpenDrawer2 = 19,
        LockRequest = 193,
        LockActivate = 194,
        VolumeSerial = 91,
        Version2 = 92
    }

    [Flags]
    internal enum ChduLiteStatusFlags
    {
        STORAGE_OK = 1,
        PRINTER_READY = 2,
        DEVICE_LOCK = 4,
        RESERVED = 8,
        PRINTER_INVALID = 16
    }
}
