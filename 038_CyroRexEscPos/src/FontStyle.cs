/*
 * Bits OR-ed into the ESC ! argument by SetFontStyle; CharacterFontA is 0, meaning bit 0 is clear.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.EscPos;

[Flags]
[SuppressMessage("ReSharper", "IdentifierTypo")]
public enum FontStyle : byte
{
    CharacterFontA = 0x0,
    CharacterFontB = 0x1,
    Emphasized = 0x8,
    DoubleHeight = 0x10,
    DoubleWidth = 0x20,
    Underline = 0x80
}
