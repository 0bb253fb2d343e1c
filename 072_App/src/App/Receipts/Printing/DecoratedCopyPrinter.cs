/*
 * Prints the copy of a decorated receipt: it still goes through the line-limited printer set up by
 * DecoratedReceiptPrinter, the header becomes one centered string-table line, and the footer and
 * OKP section are dropped, while the barcode stays blank as in the base class.
 */
using App.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
    internal sealed class DecoratedCopyPrinter : DecoratedReceiptPrinter
    {
        // Constructors
        public DecoratedCopyPrinter(PrintJob2<ReceiptCopyPrintContext> context)
            : base(PrintContextExtensions.ToPrintJob(context))
        {
        }

        // Methods
        protected override void PrintHeader(ReceiptPrintContext context)
        {
            Printer.WriteLine(StringTable.GetString188(), null, TextAlignment.Center);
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
