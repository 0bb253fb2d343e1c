/*
 * Barcode element widths 1 to 6; SetBarcodeWidth rejects any cast value outside that range.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.EscPos;

[SuppressMessage("ReSharper", "InconsistentNaming")]
public enum BarcodeElementWidth : byte
{
    UltraThin = 1,
    Thin = 2,
    Semithin = 3,
    Normal = 4,
    Semithick = 5,
    Thick = 6
}
