/*
 * Text styling flags that can be combined, for example Bold | Underlined gives 3.
 */
using System;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.Models
{
    [Flags]
    internal enum TextFormat
    {
        None = 0,
        Bold = 1 << 0,
        Underlined = 1 << 1,
        DoubleWidth = 1 << 2,
        DoubleHeight = 1 << 3,
        Inverted = 1 << 4,
    }
}
