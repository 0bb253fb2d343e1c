/*
 * Bits 2 and 3 of a printer-status byte; set bits can combine.
 */
using System;

namespace CyroRex.EscPos;

[Flags]
public enum PrinterStatusFlags : byte
{
    None = 0,
    DrawerKickOutPinHigh = 4,
    Offline = 8
}
