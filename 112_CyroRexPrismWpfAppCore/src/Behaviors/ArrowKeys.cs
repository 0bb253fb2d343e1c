using System;

namespace CyroRex.PrismWpfApp.Core.Behaviors;

/// <summary>
/// Values are powers of two so keys combine. For example, Up | Left is 5.
/// </summary>
[Flags]
public enum ArrowKeys
{
    None = 0,
    Up = 1,
    Down = 2,
    Left = 4,
    Right = 8,
}
