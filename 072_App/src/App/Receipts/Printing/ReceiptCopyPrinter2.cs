/*
 * Prints the copy of a cash register or paragon receipt by reusing StandardReceiptPrinter, with
 * the copy context converted to a receipt print job. The header becomes one centered string-table
 * line, and the barcode, footer and OKP section are dropped. Items, totals and the other sections
 * print as on a standard receipt.
 */
using App.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
    internal sealed class ReceiptCopyPrinter2 : StandardReceiptPrinter
    {
        // Constructors
        public ReceiptCopyPrinter2(PrintJob2<ReceiptCopyPrintContext> context)
            : base(PrintContextExtensions.ToPrintJob(context))
        {
        }

        // Methods
        protected override void PrintHeader(ReceiptPrintContext context)
        {
            Printer.WriteLine(StringTable.GetString188(), null, TextAlignment.Center);
        }

        protected override void PrintBarcode(ReceiptPrintContext context)
        {
            // NOTE Intentionally empty
        }

        protected override void PrintFooter(ReceiptPrintContext context)
        {
            // NOTE Intentionally empty
        }
        
        protected override void PrintOkp2(OKP footer)
        {
            // NOTE Intentionally empty
        }
    }
}
