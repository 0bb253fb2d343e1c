/*
 * Prints the copy of a deposit receipt: it keeps the credit receipt layout, but replaces the
 * header with one centered string-table line and leaves out the footer and the OKP section.
 */
using App.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
    internal sealed class CreditCopyPrinter : CreditReceiptPrinter
    {
        // Constructors
        public CreditCopyPrinter(PrintJob2<ReceiptCopyPrintContext> context)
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
