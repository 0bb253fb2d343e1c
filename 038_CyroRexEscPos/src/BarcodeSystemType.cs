/*
 * Barcode symbology codes in two ranges, legacy 0 to 6 and 65 to 73 (ASCII 'A' to 'I'), each
 * carried as the m byte of a barcode command.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.EscPos;

[SuppressMessage("ReSharper", "InconsistentNaming")]
internal enum BarcodeSystemType : byte
{
    LegacyUPCA = 0,
    LegacyUPCE = 1,
    LegacyEAN13 = 2,
    LegacyEAN8 = 3,
    LegacyCODE39 = 4,
    LegacyITF = 5,
    LegacyCODABAR = 6,

    UPCA = 65,
    UPCE = 66,
    EAN13 = 67,
    EAN8 = 68,
    CODE39 = 69,
    ITF = 70,
    CODABAR = 71,
    CODE93 = 72,
    CODE128 = 73
}
