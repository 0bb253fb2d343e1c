/*
 * Produces the same requests report as RequestPrinter, with only the header line replaced by a
 * different string.
 */
using App.Text;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
    internal class HeaderRequestPrinter : RequestPrinter
    {
        public HeaderRequestPrinter(PrintJob2<RequestsPrintContext> job)
            : base(job)
        {
        }

        protected override void PrintHeader()
        {
            Printer.Write(StringTable.GetString187(), null, null);
        }
    }
}
