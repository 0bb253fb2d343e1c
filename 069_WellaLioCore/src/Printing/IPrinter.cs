/*
 * Printer contract. Each print operation takes its own print context type plus PrintingOptions and
 * returns a PrintResult. Status can be read as a PrinterStatus through GetStatusAsync, or checked
 * through ThrowOnErrorAsync, which reports a printer that is not ready by throwing.
 */
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;

namespace WellaLio.Core.Printing
{
    public interface IPrinter
    {
        PrinterName Name { get; }

        /// <summary>
        /// Validates printer state. Throws <see cref="PrinterException"/> if printer is not ready.
        /// </summary>
        Task ThrowOnErrorAsync(CancellationToken cancellationToken);

        Task<PrintResult> PrintReceiptAsync(ReceiptPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken);

        Task<PrintResult> PrintReceiptCopyAsync(ReceiptCopyPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken);

        Task<PrintResult> PrintRequestsAsync(RequestsPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken);

        /// <summary>
        /// The pin is nullable, so a caller may omit it.
        /// </summary>
        Task<OpenDrawerResult> OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken);

        Task<PrinterStatus> GetStatusAsync(CancellationToken cancellationToken);

        Task<PrintResult> PrintTextAsync(NonfiscalReceiptPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken);
    }
}
