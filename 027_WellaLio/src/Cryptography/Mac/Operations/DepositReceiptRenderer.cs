/*
 * Concrete deposit receipt printer. It builds the document by adding a centered line to the
 * buffer, prints no footer or operator, and appends the TotalSuffix resource to the base total
 * text. Receipt selection and the deposit title come from DepositReceiptBase.
 */
#nullable enable
using App.Serialization;
using Folders;
using WellaLio;
using WellaLio.Core.Data;

namespace Cryptography.Mac.Operations;

internal sealed class DepositReceiptRenderer : DepositReceiptBase
{
    public DepositReceiptRenderer(ReceiptPrintFormat formattingParameters) : base(formattingParameters)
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
