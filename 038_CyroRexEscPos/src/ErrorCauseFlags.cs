/*
 * Bits 3, 5 and 6 of an error-cause status byte; set bits can combine.
 */
using System;

namespace CyroRex.EscPos;

[Flags]
public enum ErrorCauseFlags : byte
{
    None = 0,
    AutoCutterError = 8,
    UnrecoverableError = 32,
    AutoRecoverableError = 64
}
