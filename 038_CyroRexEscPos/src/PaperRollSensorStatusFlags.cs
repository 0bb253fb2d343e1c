/*
 * Two-bit masks in a paper sensor status byte: 12 is bits 2 and 3, 96 is bits 5 and 6.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.EscPos;

[Flags]
[SuppressMessage("ReSharper", "IdentifierTypo")]
public enum PaperRollSensorStatusFlags : byte
{
    None = 0,
    PaperNearEnd = 12,
    PaperEnd = 96
}
