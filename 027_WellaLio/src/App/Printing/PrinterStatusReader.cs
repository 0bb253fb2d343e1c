/*
 * Reads real-time status bytes from a printer and turns them into flag sets and one combined
 * status. Each public getter sends one request through the derived class's
 * QueryRealTimeStatusAsync by way of ReadStatusByteAsync. ReadStatusByteAsync first checks
 * disposal and then drops any reply the parser rejects, so a missing or invalid byte makes the
 * getter return null. ReadStatusAsync calls the getters in a fixed order on a connection's device
 * and maps their results. Once Dispose has run, every later read throws ObjectDisposedException.
 */
using System.Runtime.CompilerServices;
using Conversions;
using CyroRex.EscPos;

namespace App.Printing;

internal abstract class PrinterStatusReader : DeviceBase, IDisposable
{
    /// <summary>
    /// Set once by Dispose and checked before every status read by ThrowIfDisposed.
    /// </summary>
    private bool disposed;

    public abstract Task SendBytesAsync(byte[] bytes, CancellationToken cancellationToken);

    /// <summary>
    /// Derived classes implement the actual exchange; a null result means no reply, and
    /// ReadStatusByteAsync passes it on as null.
    /// </summary>
    protected abstract Task<byte?> QueryRealTimeStatusAsync(RealTimeStatusRequest request, CancellationToken cancellationToken);

    public async Task<PrinterStatusFlags?> GetPrinterStatusAsync(CancellationToken cancellationToken)
    {
        byte? statusPrinter = await ReadStatusByteAsync(RealTimeStatusRequest.PrinterStatus, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        return statusPrinter.HasValue ? RealTimeStatusParser.ParsePrinterStatus(statusPrinter.Value) : null;
    }

    public async Task<OfflineCauseFlags?> GetOfflineCauseAsync(CancellationToken cancellationToken)
    {
        byte? statusOfflineCause = await ReadStatusByteAsync(RealTimeStatusRequest.OfflineCause, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        return statusOfflineCause.HasValue ? RealTimeStatusParser.ParseOfflineCause(statusOfflineCause.Value) : null;
    }

    public async Task<ErrorCauseFlags?> GetErrorCauseAsync(CancellationToken cancellationToken)
    {
        byte? errorCause = await ReadStatusByteAsync(RealTimeStatusRequest.ErrorCause, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        return errorCause.HasValue ? RealTimeStatusParser.ParseErrorCause(errorCause.Value) : null;
    }

    public async Task<PaperRollSensorStatusFlags?> GetPaperRollSensorStatusAsync(CancellationToken cancellationToken)
    {
        byte? status = await ReadStatusByteAsync(RealTimeStatusRequest.PaperRollSensorStatus, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        return (!status.HasValue) ? null : new PaperRollSensorStatusFlags?(RealTimeStatusParser.ParsePaperRollSensorStatus(status.Value));
    }

    /// <summary>
    /// The printer status read over an open connection: no answer gives NotAvailable; offline or an error cause gives
    /// Error; the paper state follows the cover, paper end and near-end sensors in that order.
    /// </summary>
    public static async Task<WellaLio.PrinterStatusInfo> ReadStatusAsync(Cryptography.Mac.Operations.ConnectionScope connection, CancellationToken cancellationToken)
    {
        var device = connection.Device;
        // The printer status is read first; if it gives no valid byte, the other three queries are
        // skipped.
        PrinterStatusFlags? printer = await device.GetPrinterStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        if (!printer.HasValue)
        {
            return WellaLio.PrinterStatusInfo.NotAvailable;
        }

        // The three queries run one after another, each awaiting the previous one, and a null from
        // any of them is tolerated in the mapping below.
        OfflineCauseFlags? offline = await device.GetOfflineCauseAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        ErrorCauseFlags? error = await device.GetErrorCauseAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        PaperRollSensorStatusFlags? paper = await device.GetPaperRollSensorStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

        // A missing error cause does not count as an error: only the Offline bit or a non-None
        // error cause gives Error. For example, flags without Offline and an error cause of None
        // give Ready even when the paper sensor reports paper end.
        var status = printer.Value.HasFlag(PrinterStatusFlags.Offline) || (error.HasValue && error.Value != ErrorCauseFlags.None)
            ? WellaLio.Core.Data.PrinterStatus.Error
            : WellaLio.Core.Data.PrinterStatus.Ready;

        // A cover-open offline cause wins even when the paper reading is missing; otherwise a null
        // paper reading leaves the paper status null. Paper end is tested before near end, so a
        // byte with both bits set gives Empty.
        WellaLio.PrinterPaperStatus? paperStatus =
            offline.HasValue && offline.Value.HasFlag(OfflineCauseFlags.CoverOpen) ? WellaLio.PrinterPaperStatus.CoverOpen
            : !paper.HasValue ? null
            : (paper.Value & PaperRollSensorStatusFlags.PaperEnd) != 0 ? WellaLio.PrinterPaperStatus.Empty
            : (paper.Value & PaperRollSensorStatusFlags.PaperNearEnd) != 0 ? WellaLio.PrinterPaperStatus.NearEnd
            : WellaLio.PrinterPaperStatus.Ready;

        return new WellaLio.PrinterStatusInfo(status, paperStatus);
    }

    private async Task<byte?> ReadStatusByteAsync(RealTimeStatusRequest request, CancellationToken cancellationToken)
    {
        ThrowIfDisposed();
        byte? status = await QueryRealTimeStatusAsync(request, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        // A reply that the parser rejects is treated the same as no reply at all.
        return (status.HasValue && RealTimeStatusParser.IsValidResponse(status.Value)) ? status : null;
    }

    protected void ThrowIfDisposed()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(GetType().Name);
        }
    }

    /// <summary>
    /// Hook for derived classes to release their resources; Dispose calls it at most once, with
    /// true.
    /// </summary>
    protected virtual void DisposeManaged(bool disposing)
    {
    }

    public void Dispose()
    {
        if (!disposed)
        {
            // The flag is set before DisposeManaged runs, so a second Dispose call, even one made
            // from inside the override, does nothing.
            disposed = true;
            DisposeManaged(true);
            GC.SuppressFinalize(this);
        }
    }
}
