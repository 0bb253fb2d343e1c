/*
 * Bits 2, 3, 5 and 6 of an offline-cause status byte; set bits can combine.
 */
using System;

namespace CyroRex.EscPos;

[Flags]
public enum OfflineCauseFlags : byte
{
    None = 0,
    CoverOpen = 4,
    PaperFedByButton = 8,
    PrintingStopped = 32,
    ErrorOccurred = 64
}
