/*
 * Two-bit masks for ESC c 3; enabling both gives 3 | 12 = 15.
 */
using System;

namespace CyroRex.EscPos;

[Flags]
public enum PaperRollSensorMode : byte
{
    None = 0,
    NearEndSensorEnabled = 3,
    EndSensorEnabled = 12
}
