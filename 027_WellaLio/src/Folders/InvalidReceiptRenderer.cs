/*
 * Concrete printer for Invalid receipts. On top of the watermark header from InvalidReceiptBase,
 * it builds the document by adding a centered line, prints no footer or operator, and appends the
 * TotalSuffix resource to the base total text.
 */
#nullable enable
using App.Printing;
using App.Serialization;
using WellaLio;
using WellaLio.Core.Data;

namespace Folders;

internal sealed class InvalidReceiptRenderer : InvalidReceiptBase
{
    public InvalidReceiptRenderer(ReceiptPrintFormat formattingParameters) : base(formattingParameters)
    {
    }

    protected override PrintingBuffer BuildDocument(PrintingBuffer printingBuffer, PrintDocument document)
    {
        return printingBuffer.AddCenteredLine();
    }

    protected override void PrintFooter(PrintingBuffer printingBuffer, PrintDocument document)
    {
    }

    protected override void PrintOperator(PrintingBuffer printingBuffer, OKP okp)
    {
    }

    protected override string FormatTotal(PrintDocument document)
    {
        return base.FormatTotal(document) + Resources.TotalSuffix;
    }
}
