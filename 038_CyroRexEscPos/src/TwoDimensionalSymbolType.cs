/*
 * cn byte that picks the symbol in GS ( k commands: '0' (48) for PDF417 and '1' (49) for QR code.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.EscPos;

[SuppressMessage("ReSharper", "InconsistentNaming"), SuppressMessage("Design", "CA1028:Enum Storage should be Int32")]
internal enum TwoDimensionalSymbolType
{
    Pdf417 = '0',
    QrCode = '1'
}
