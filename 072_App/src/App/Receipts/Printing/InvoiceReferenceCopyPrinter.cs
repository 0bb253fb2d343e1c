/*
 * Prints the copy of an invoice reference receipt: the copy context is first turned into an
 * ordinary receipt print job, then the header is replaced by one centered string-table line and
 * the barcode, footer and OKP section are left out. The invoice number line and the total still
 * come from InvoiceReferenceReceiptPrinter.
 */
using App.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
    internal sealed class InvoiceReferenceCopyPrinter : InvoiceReferenceReceiptPrinter
    {
        // Constructors
        public InvoiceReferenceCopyPrinter(PrintJob2<ReceiptCopyPrintContext> context)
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
