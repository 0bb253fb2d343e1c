/*
 * fn bytes for the QR GS ( k functions: 'A' 65, 'C' 67, 'E' 69, 'P' 80 and 'Q' 81, sent by
 * PrintQrCode in this order.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.EscPos;

[SuppressMessage("ReSharper", "InconsistentNaming"), SuppressMessage("Design", "CA1028:Enum Storage should be Int32")]
internal enum QrCodeFunction
{
    SetModel = 'A',
    SetModuleSize = 'C',
    SetErrorCorrectionLevel = 'E',
    SetSymbolStorage = 'P',
    PrintSymbolStorage = 'Q',
}
