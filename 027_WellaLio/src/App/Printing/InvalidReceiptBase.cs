/*
 * Prints receipts of type Invalid. The header is a buffer that carries a centered Invalid text
 * line as its watermark and is sized to the configured line width, and the body hook writes
 * nothing.
 */
#nullable enable
using App.Serialization;
using Conversions;
using Folders;
using WellaLio;
using WellaLio.Core.Printing;
using WellaLio.Core.Data;
using PrintDocument = App.Serialization.PrintDocument;

namespace App.Printing;

using Resources = App.Serialization.Resources;

internal class InvalidReceiptBase : ReceiptPrinterBase
{
    public InvalidReceiptBase(ReceiptPrintFormat formattingParameters) : base(formattingParameters)
    {
    }

    /// <summary>
    /// Matches only ReceiptType.Invalid and returns false for every other type.
    /// </summary>
    protected override bool CheckReceiptType(ReceiptType receiptType)
    {
        return receiptType == ReceiptType.Invalid;
    }

    protected override PrintingBuffer CreateHeader()
    {
        var invalid = new TextElement(Resources.Invalid, TextFormats.None, TextAlignment.Center);

        PrintingObject watermarkPrintingObject = new PrintingLine(2, invalid);

        return new LimitedPrintingBuffer(watermarkPrintingObject, Options.CharactersPerLine);
    }

    protected override void PrintBody(PrintingBuffer printingBuffer, PrintDocument document)
    {
    }
}
