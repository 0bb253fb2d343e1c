/*
 * Error correction levels 0 to 8 stored as ASCII digits 48 to 56, which
 * SetPdf417ErrorCorrectionLevel sends after a 0x30 byte.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.EscPos;

[SuppressMessage("ReSharper", "InconsistentNaming")]
public enum Pdf417ErrorCorrectionLevel
{
    Level0 = '0',
    Level1 = '1',
    Level2 = '2',
    Level3 = '3',
    Level4 = '4',
    Level5 = '5',
    Level6 = '6',
    Level7 = '7',
    Level8 = '8'
}
