using System.Threading;
using System.Threading.Tasks;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace Conversions;

/// <summary>
/// A printer driver: prints a document of a media type it supports, reports its status, opens the
/// cash drawer and releases its connection.
/// </summary>
internal interface IPrinter
{
    Task<PrintResult> PrintAsync(PrintDocument document, PrintingOptions options, CancellationToken cancellationToken = default);

    Task<PrinterStatusInfo> GetPrinterStatusAsync(CancellationToken cancellationToken);

    Task<OpenDrawerResult> OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken);

    Task CloseAsync(CancellationToken cancellationToken);

    /// <summary>Drivers that hold no connection to open have nothing to initialize.</summary>
    Task InitializeAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}
