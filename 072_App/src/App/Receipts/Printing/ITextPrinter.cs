using System;
using WellaLio.Core.Printing;
using WellaLio.Core.Data;

namespace App.Receipts.Printing;

internal interface ITextPrinter
{
    IFormatProvider FormatProvider { get; }
    uint LineWidth { get; }

    /// <summary>
    /// Puts the printer into its starting state before anything is written.
    /// </summary>
    void InitializePrinter();

    /// <summary>
    /// Call Begin before writing; Finish returns the print result after Flush and Close.
    /// </summary>
    void Begin();

    void Feed();

    void Write(string text, TextFormat? format = null, TextAlignment? alignment = null);

    void Write(ReceiptId image);

    void Write(BarcodeOptions barcode);

    void Flush();
    void Close();
    PrintDocument Finish();
}

/// <summary>
/// Flags combine bitwise, so DontWritePageBreakTokens | DontWriteQrCodeTokens selects both; None means neither.
/// </summary>
[Flags]
internal enum PrintOptionFlags
{
    None = 0x0,
    DontWritePageBreakTokens = 0x1,
    DontWriteQrCodeTokens = 0x2
}
