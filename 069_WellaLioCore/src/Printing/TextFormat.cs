/*
 * Flags enum of text styles; each style is its own bit, so styles combine with bitwise OR, and
 * None is zero.
 */
using System;

namespace WellaLio.Core.Printing
{
    [Flags]
    public enum TextFormat
    {
        None = 0b0000_0000,
        Bold = 0b0000_0001,
        Underlined = 0b0000_0010,
        DoubleWidth = 0b0000_0100,
        DoubleHeight = 0b0000_1000,
        Inverted = 0b0001_0000
    }
}
