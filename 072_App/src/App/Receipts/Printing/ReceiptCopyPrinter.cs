/*
 * Prints a receipt copy with the typed receipt layout after converting the copy job into a receipt
 * job. The header is a single centered line, and the footer and OKP sections print nothing.
 */
using App.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
    internal sealed class ReceiptCopyPrinter : TypedReceiptPrinter
    {
        public ReceiptCopyPrinter(PrintJob2<ReceiptCopyPrintContext> job)
            : base(PrintContextExtensions.ToPrintJob(job))
        {
        }

        protected override void PrintHeader(ReceiptPrintContext context)
        {
            Printer.WriteLine(StringTable.GetString188(), null, TextAlignment.Center);
        }

        protected override void PrintFooter(ReceiptPrintContext context)
        {
        }

        protected override void PrintOkp2(OKP okp)
        {
        }
    }
}
