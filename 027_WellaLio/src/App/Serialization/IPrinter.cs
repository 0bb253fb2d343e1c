using System.Threading;
using System.Threading.Tasks;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Serialization;

/// <summary>
/// A named receipt printer: reports its info and status, prints receipt documents (with or
/// without falling back to the default layout) and nonfiscal receipts, and opens the cash drawer.
/// </summary>
internal interface IPrinter
{
    PrinterName Name { get; }

    Task<PrinterInfo> GetInfoAsync(CancellationToken cancellationToken);

    Task<PrinterStatusInfo> GetStatusAsync(CancellationToken cancellationToken);

    Task InitializeAsync(CancellationToken cancellationToken);

    Task<OpenDrawerResult> OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken);

    Task<PrintResult> PrintReceiptAsync(PrintDocument payload, PrintingOptions options, CancellationToken cancellationToken);

    Task<PrintResult> PrintReceiptWithFallbackAsync(PrintDocument payload, PrintingOptions options, CancellationToken cancellationToken);

    Task<PrintResult> PrintDefaultReceiptAsync(NonfiscalReceipt payload, PrintingOptions options, CancellationToken cancellationToken);
}
