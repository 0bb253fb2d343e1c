/*
 * Concrete printer for CashRegister and Paragon receipts. It builds the document by adding a
 * centered line, prints no body, footer or operator, and appends the TotalSuffix resource to the
 * base total text. Everything else comes unchanged from ReceiptPrinterBase through
 * ParagonReceiptBase.
 */
#nullable enable
using App.Printing;
using App.Serialization;
using WellaLio;
using WellaLio.Core.Data;

namespace Folders;

internal sealed class ParagonReceiptRenderer : ParagonReceiptBase
{
    public ParagonReceiptRenderer(ReceiptPrintFormat formattingParameters) : base(formattingParameters)
    {
    }

    protected override PrintingBuffer BuildDocument(PrintingBuffer printingBuffer, PrintDocument document)
    {
        return printingBuffer.AddCenteredLine();
    }

    protected override void PrintBody(PrintingBuffer printingBuffer, PrintDocument document)
    {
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
