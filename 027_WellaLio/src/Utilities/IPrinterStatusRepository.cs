using System.Threading;
using System.Threading.Tasks;
using WellaLio;

namespace Utilities;

/// <summary>
/// Reads the status of the printer a storage device is attached to.
/// </summary>
internal interface IPrinterStatusRepository
{
    /// <summary>Whether the printer must be ready before a record is written.</summary>
    bool IsPrinterReadinessRequired { get; }

    Task<PrinterStatusInfo> GetPrinterStatusInfoAsync(CancellationToken cancellationToken);
}
