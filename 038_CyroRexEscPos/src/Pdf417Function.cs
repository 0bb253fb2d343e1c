/*
 * fn bytes for the PDF417 GS ( k functions, as ASCII letters 'A' to 'F', 'P' and 'Q' (65 to 70,
 * 80, 81); PrintPdf417Code emits them in the order declared.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.EscPos;

[SuppressMessage("ReSharper", "InconsistentNaming"), SuppressMessage("Design", "CA1028:Enum Storage should be Int32")]
internal enum Pdf417Function
{
    SetColumnsCount = 'A',
    SetRowsCount = 'B',
    SetModuleWidth = 'C',
    SetModuleHeight = 'D',
    SetErrorCorrectionLevel = 'E',
    SetOption = 'F',
    SetSymbolStorage = 'P',
    PrintSymbolStorage = 'Q',
}
