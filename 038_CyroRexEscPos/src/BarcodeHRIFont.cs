/*
 * Font for the human-readable text under or above a barcode, sent after GS f.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.EscPos;

[SuppressMessage("ReSharper", "InconsistentNaming")]
public enum BarcodeHRIFont : byte
{
    FontA = 0,
    FontB = 1
}
