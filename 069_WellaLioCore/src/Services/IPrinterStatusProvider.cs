/*
 * Reads the printer status and reports, through IsPrinterReadinessRequired, whether the printer
 * must be ready.
 */
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;

namespace WellaLio.Core.Services
{
    public interface IPrinterStatusProvider
    {
        Task<PrinterStatus> GetPrinterStatusAsync(CancellationToken cancellationToken);

        bool IsPrinterReadinessRequired { get; }
    }
}
