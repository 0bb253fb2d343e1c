/*
 * Silences the item, VAT summary, totals and body hooks of ReceiptPrinterBase, so subclasses such
 * as the deposit and withdraw bases print none of those sections. Choosing which receipt type
 * applies is left to each subclass.
 */
#nullable enable
using App.Serialization;
using Conversions;
using Folders;
using WellaLio;
using WellaLio.Core.Data;
using PrintDocument = App.Serialization.PrintDocument;

namespace App.Printing;

internal abstract class ReceiptBodyBase : ReceiptPrinterBase
{
    public ReceiptBodyBase(ReceiptPrintFormat formattingParameters) : base(formattingParameters)
    {
    }

    protected override void PrintItems(PrintingBuffer printingBuffer, IReadOnlyList<ReceiptItem> items, bool body, VatRateLetters? vatRateSymbolMap)
    {
    }

    protected override void PrintVatSummary(PrintingBuffer printingBuffer, IReadOnlyList<ReceiptItem> items, VatRatesTaxSummary taxSummary, VatRateLetters vatRateSymbolMap)
    {
    }

    protected override void PrintTotals(PrintingBuffer printingBuffer, ReceiptRegistrationRequestReceipt receipt, bool body)
    {
    }

    protected override void PrintBody(PrintingBuffer printingBuffer, PrintDocument document)
    {
    }
}
