/*
 * Wraps a printer whose ID is discovered at runtime and forwards every operation to a concrete
 * printer built by a factory. Each public operation first resolves the target printer. It waits a
 * bounded time for one shared ID query. On success it caches the printer built for that ID for the
 * rest of the instance's life. If the ID query fails or times out, it uses a cached printer for
 * the default ID, and later calls try again to reach the real one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using App.Serialization;
using Messages;
using Microsoft.Extensions.Logging;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using IPrinter = App.Serialization.IPrinter;

namespace DeviceDiscovery;

internal sealed class CachedPrinter : IPrinter {
    private readonly IPrinterIdResolver printerIdResolver;
    private readonly uint defaultPrinterId;
    private readonly Func<uint, IPrinter> printerFactory;
    private readonly TimeSpan timeout;
    private readonly ILogger<CachedPrinter> logger;

    /// <summary>
    /// Set once, when the ID is known. After that, resolution is just a volatile read.
    /// </summary>
    private IPrinter? resolvedPrinter;
    /// <summary>
    /// Built lazily for the default ID. Used only while no real ID has resolved.
    /// </summary>
    private IPrinter? fallbackPrinter;
    /// <summary>
    /// One query shared by all concurrent callers. It is cleared after a null result so that the
    /// next call queries again.
    /// </summary>
    private Task<uint?>? printerIdTask;
    /// <summary>
    /// Set from 0 to 1 exactly once, so the fallback warning is logged only on the first fallback.
    /// </summary>
    private int fallbackWarningLogged;
    private readonly PrinterName name;

    public CachedPrinter(PrinterName name, IPrinterIdResolver printerIdResolver, uint defaultPrinterId, Func<uint, IPrinter> printerFactory, ILoggerFactory loggerFactory, TimeSpan? timeout = default) {
        if (loggerFactory is null) {
            throw new ArgumentNullException(Strings.cp());
        }

        if (defaultPrinterId <= 0u) {
            throw new ArgumentOutOfRangeException(Strings.TA(), Strings.Ta());
        }

        // A null timeout compares false here, so it passes this check and falls back to
        // DefaultTimeout below. Zero or negative values are rejected.
        if (timeout <= TimeSpan.Zero) {
            throw new ArgumentOutOfRangeException(Strings.TB(), Strings.Ta());
        }

        this.name = name ?? throw new ArgumentNullException(Strings.dT());
        this.printerIdResolver = printerIdResolver ?? throw new ArgumentNullException(Strings.Tb());
        this.defaultPrinterId = defaultPrinterId;
        this.printerFactory = printerFactory ?? throw new ArgumentNullException(Strings.TC());
        this.timeout = timeout ?? CachedPrinter.DefaultTimeout;
        logger = loggerFactory.CreateLogger<CachedPrinter>();
    }

    /// <summary>
    /// Maximalni doba cekani na zjisteni ID tiskarny.
    /// Vchozi hodnota je 3s.
    /// </summary>
    public static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(3);

    public PrinterName Name => name;

    /// <summary>
    /// Every operation follows this shape: resolve, then delegate. The resolution wait and its
    /// timeout therefore come before each call.
    /// </summary>
    public async Task<PrinterInfo> GetInfoAsync(CancellationToken cancellationToken) {
        IPrinter printer = await ResolvePrinterAsync(cancellationToken).ConfigureAwait(false);
        PrinterInfo info = await printer.GetInfoAsync(cancellationToken).ConfigureAwait(false);
        return info;
    }

    public async Task<PrinterStatusInfo> GetStatusAsync(
        CancellationToken cancellationToken) {
        IPrinter printer = await ResolvePrinterAsync(cancellationToken).ConfigureAwait(false);
        PrinterStatusInfo status = await printer.GetStatusAsync(cancellationToken).ConfigureAwait(false);
        return status;
    }

    public async Task InitializeAsync(CancellationToken cancellationToken) {
        IPrinter printer = await ResolvePrinterAsync(cancellationToken).ConfigureAwait(false);
        await printer.InitializeAsync(cancellationToken).ConfigureAwait(false);
    }

    public async Task<PrintResult> PrintReceiptAsync(PrintDocument document, PrintingOptions options, CancellationToken cancellationToken) {
        IPrinter printer = await ResolvePrinterAsync(cancellationToken).ConfigureAwait(false);
        PrintResult result = await printer.PrintReceiptAsync(document, options, cancellationToken).ConfigureAwait(false);
        return result;
    }

    public async Task<PrintResult> PrintReceiptWithFallbackAsync(PrintDocument document, PrintingOptions options, CancellationToken cancellationToken) {
        IPrinter printer = await ResolvePrinterAsync(cancellationToken).ConfigureAwait(false);
        PrintResult result = await printer.PrintReceiptWithFallbackAsync(document, options, cancellationToken).ConfigureAwait(false);
        return result;
    }

    public async Task<PrintResult> PrintDefaultReceiptAsync(NonfiscalReceipt receipt, PrintingOptions options, CancellationToken cancellationToken) {
        IPrinter printer = await ResolvePrinterAsync(cancellationToken).ConfigureAwait(false);
        PrintResult result = await printer.PrintDefaultReceiptAsync(receipt, options, cancellationToken).ConfigureAwait(false);
        return result;
    }

    public async Task<OpenDrawerResult> OpenDrawerAsync(DrawerPin? drawerPin, CancellationToken cancellationToken) {
        IPrinter printer = await ResolvePrinterAsync(cancellationToken).ConfigureAwait(false);
        OpenDrawerResult result = await printer.OpenDrawerAsync(drawerPin, cancellationToken).ConfigureAwait(false);
        return result;
    }

    /// <summary>
    /// A resolved printer is never replaced. The fallback is returned without being stored in
    /// resolvedPrinter, so each fallback call retries the ID lookup.
    /// </summary>
    private async Task<IPrinter> ResolvePrinterAsync(CancellationToken cancellationToken) {
        IPrinter? current = System.Threading.Volatile.Read(ref resolvedPrinter);
        if (current is not null) {
            return current;
        }

        uint? printerId = await GetPrinterIdWithTimeoutAsync(cancellationToken).ConfigureAwait(false);
        if (printerId.HasValue) {
            uint id = printerId.GetValueOrDefault();
            IPrinter created = CreatePrinter(id);
            // Two callers may both build a printer. Only the first to publish is kept, and the
            // other caller returns that winner instead of its own.
            IPrinter? existing = System.Threading.Interlocked.CompareExchange(ref resolvedPrinter, created, null);

            if (existing is not null) {
                return existing;
            }

            logger.LogInformation(Strings.wk(), Name, id);
            return created;
        }

        if (System.Threading.Interlocked.Exchange(ref fallbackWarningLogged, 1) == 0) {
            logger.LogWarning(Strings.wL(), Name, defaultPrinterId);
        }

        IPrinter? fallback = System.Threading.Volatile.Read(ref fallbackPrinter);
        if (fallback is not null) {
            return fallback;
        }

        fallback = CreatePrinter(defaultPrinterId);
        // Same race handling as above: a concurrent creator's instance wins if it was published
        // first.
        return System.Threading.Interlocked.CompareExchange(ref fallbackPrinter, fallback, null) ?? fallback;
    }

    /// <summary>
    /// The timeout only limits how long this caller waits; the query itself keeps running. With the
    /// default 3 s and a 5 s query, a call at 0 s gets null after 3 s. A call at 6 s finds the
    /// finished task and gets the real ID.
    /// </summary>
    private async Task<uint?> GetPrinterIdWithTimeoutAsync(CancellationToken cancellationToken) {
        Task<uint?>? idTask = System.Threading.Volatile.Read(ref printerIdTask);

        if (idTask is null) {
            Task<uint?> newTask = QueryPrinterIdAsync();
            // Publishes the new query only if none exists, so racing callers await the same task.
            Task<uint?>? existingTask = System.Threading.Interlocked.CompareExchange(ref printerIdTask, newTask, null);
            idTask = existingTask ?? newTask;
        }

        CancellationTokenSource linkedSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

        using (linkedSource) {
            Task delay = Task.Delay(timeout, linkedSource.Token);
            Task completed = await Task.WhenAny(idTask, delay).ConfigureAwait(false);

            // Cancels the pending delay once either task finishes, so the timer does not linger.
            linkedSource.Cancel();
            // Caller cancellation wins even if the ID arrived at the same moment.
            cancellationToken.ThrowIfCancellationRequested();
            if (completed != idTask) {
                logger.LogDebug(Strings.wl(), Name, timeout);
                return null;
            }
        }

        uint? printerId = await idTask.ConfigureAwait(false);
        if (printerId is null) {
            // Clears the task only if it is still this one, so a newer query started by another
            // caller is not discarded.
            System.Threading.Interlocked.CompareExchange(ref printerIdTask, null, idTask);
        }

        return printerId;
    }

    /// <summary>
    /// Runs without the caller's token because the task is shared. It never faults: errors and an
    /// ID of 0 both become null.
    /// </summary>
    private async Task<uint?> QueryPrinterIdAsync() {
        try {
            uint? printerId = await printerIdResolver.A(CancellationToken.None).ConfigureAwait(false);
            return printerId is 0u
                ? null
                : printerId;
        } catch (Exception ex) {
            logger.LogWarning(ex, Strings.wK(), Name);
            return null;
        }
    }

    /// <summary>
    /// A null from the factory, or a printer whose Name differs from this wrapper's by !=, throws
    /// before anything is cached. The exception propagates out of the calling operation.
    /// </summary>
    private IPrinter CreatePrinter(uint printerId) {
        IPrinter printer = printerFactory(printerId) ?? throw new InvalidOperationException(Strings.Tc());
        if (printer.Name != Name) {
            throw new InvalidOperationException($"{Strings.TD()}{printer.Name}{Strings.Td()}{Name}{Strings.W()}");
        }

        return printer;
    }
}
