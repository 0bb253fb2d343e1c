/*
 * Prints receipts of the Invoice and InvoiceParagon types. It adds a labelled invoice number and,
 * when rounding applies, a rounded-amount line ahead of the shared totals, while the item and VAT
 * summary hooks write nothing.
 */
#nullable enable
using App.Serialization;
using Conversions;
using Folders;
using WellaLio;
using WellaLio.Core.Printing;
using WellaLio.Core.Data;

namespace App.Printing;

using Resources = App.Serialization.Resources;

internal class InvoiceReceiptBase : ReceiptPrinterBase
{
    public InvoiceReceiptBase(ReceiptPrintFormat formattingParameters) : base(formattingParameters)
    {
    }

    protected override bool CheckReceiptType(ReceiptType receiptType)
    {
        return receiptType == ReceiptType.Invoice || receiptType == ReceiptType.InvoiceParagon;
    }

    protected override void PrintItems(PrintingBuffer printingBuffer, IReadOnlyList<ReceiptItem> items, bool body, VatRateLetters? vatRateSymbolMap)
    {
    }

    /// <summary>
    /// A blank line and the invoice number label with its value are written first, so whatever the
    /// base printer adds comes after them.
    /// </summary>
    protected override void PrintInvoiceNumber(PrintingBuffer printingBuffer, ReceiptRegistrationRequestReceipt receipt)
    {
        InvoiceNumber invoiceNumber = receipt.InvoiceNumber;

        printingBuffer.AddEmptyLine();

        printingBuffer.AddText($"{Resources.InvoiceNumber}{invoiceNumber}", TextFormats.None, TextAlignment.Left);

        base.PrintInvoiceNumber(printingBuffer, receipt);
    }

    protected override void PrintTotals(PrintingBuffer printingBuffer, ReceiptRegistrationRequestReceipt receipt, bool body)
    {
        // The rounded-amount line is printed only for a nonzero rounding amount. Its value is
        // Amount minus RoundingAmount, formatted with the configured provider; for example, 10.02
        // with rounding 0.02 prints 10.00. The base totals always follow.
        if (!receipt.RoundingAmount.IsZero)
        {
            decimal roundingReceiptAmount = receipt.Amount - receipt.RoundingAmount;

            string roundingReceiptAmountText = roundingReceiptAmount.ToString(Options.FormatProvider);

            printingBuffer.AddText(Resources.RoundedReceiptAmount, roundingReceiptAmountText, TextFormats.None);
        }

        base.PrintTotals(printingBuffer, receipt, body);
    }

    protected override void PrintVatSummary(PrintingBuffer printingBuffer, IReadOnlyList<ReceiptItem> items, VatRatesTaxSummary taxSummary, VatRateLetters vatRateSymbolMap)
    {
    }
}
