/*
 * Bit flags for automatic status back; values combine with | and go out as the single argument
 * byte of SetAutomaticStatusBack's GS a command.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.EscPos;

[Flags, SuppressMessage("ReSharper", "IdentifierTypo")]
public enum AutomaticStatusBackFlags : byte
{
    None = 0,
    DrawerKickOut = 1,
    OnlineOffline = 2,
    Error = 4,
    PaperRollSensor = 8
}
