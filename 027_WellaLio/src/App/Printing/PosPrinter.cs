/*
 * Serves the application's printer interface for one POS printer. Status, initialization and
 * drawer calls go straight to the device-level printer. Each print request runs through one shared
 * pipeline. A writer factory is chosen for the request, the payload becomes a document writer, and
 * the adapter turns that writer into a printable surface. The device-level printer then prints the
 * surface. The surface is disposed afterwards, and each stage is timed when debug logging is on.
 */
using global::App.Serialization;
using global::Conversions;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Printing
{
    /// <summary>Abstraction of physical printer connection device.</summary>
    internal class PosPrinter : global::App.Serialization.IPrinter
    {
        /// <summary>
        /// Supplies the writer factories; which factory is used depends on which print method is
        /// called.
        /// </summary>
        private readonly DocumentWriterFactoryProvider _docSequencer;
        /// <summary>
        /// Turns a document writer into a printable surface; its Text is also reported in the
        /// printer info.
        /// </summary>
        private readonly PrinterAdapter _surface;
        /// <summary>
        /// Device-level printer that does all status, initialization, drawer and print work.
        /// </summary>
        private readonly global::Conversions.IPrinter _visitor;
        /// <summary>
        /// May be null; it is passed unchanged into the printer info.
        /// </summary>
        private readonly PosPrinterConnection? _connectionInfo;
        private readonly ILogger _logger;
        private readonly PrinterName _name;

        /// <summary>Instantiate <see cref="PosPrinter"/>.</summary>
        /// <param name="name">Friendly name of the printer.</param>
        /// <param name="docSequencer">Instance of <see cref="DocumentWriterFactoryProvider"/>.</param>
        /// <param name="surface">Instance of <see cref="PrinterAdapter"/>.</param>
        /// <param name="visitor">Instance of <see cref="global::Conversions.IPrinter"/>.</param>
        /// <param name="connectionInfo">Information about port to print to.</param>
        /// <param name="loggerFactory">The logger provider.</param>
        public PosPrinter(PrinterName name, DocumentWriterFactoryProvider docSequencer, PrinterAdapter surface, global::Conversions.IPrinter visitor, PosPrinterConnection? connectionInfo, ILoggerFactory loggerFactory)
        {
            // Every dependency except the connection info is required and throws when null.
            if (loggerFactory is null)
            {
                throw new ArgumentNullException(nameof(loggerFactory));
            }

            this._name = name;
            this._docSequencer = docSequencer ?? throw new ArgumentNullException(nameof(docSequencer));
            this._surface = surface ?? throw new ArgumentNullException(nameof(surface));
            this._visitor = visitor ?? throw new ArgumentNullException(nameof(visitor));
            this._connectionInfo = connectionInfo;
            this._logger = loggerFactory.CreateLogger<PosPrinter>();
        }

        /// <inheritdoc />
        public PrinterName Name => this._name;

        /// <inheritdoc />
        public Task<PrinterInfo> GetInfoAsync(CancellationToken cancellationToken)
        {
            // Completes at once without contacting the device, built only from stored values; the
            // token is not used.
            return Task.FromResult(new PrinterInfo(this._connectionInfo, this._surface.Text));
        }

        /// <inheritdoc />
        public Task<PrinterStatusInfo> GetStatusAsync(CancellationToken cancellationToken)
        {
            return this._visitor.GetPrinterStatusAsync(cancellationToken);
        }

        public Task InitializeAsync(CancellationToken cancellationToken)
        {
            return this._visitor.InitializeAsync(cancellationToken);
        }

        /// <inheritdoc />
        public Task<OpenDrawerResult> OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken)
        {
            return this._visitor.OpenDrawerAsync(pin, cancellationToken);
        }

        public Task<PrintResult> PrintReceiptAsync(global::App.Serialization.PrintDocument payload, PrintingOptions options, CancellationToken cancellationToken)
        {
            // The request's receipt type picks the factory; the fallback method below uses the
            // pool backup factory for the same type.
            var receiptType = payload.Request.Data.ReceiptType;
            var writerFactory = this._docSequencer.CreateReceiptFactory(receiptType);
            return this.PrintAsyncImplementation(writerFactory, payload, options, cancellationToken);
        }

        public Task<PrintResult> PrintReceiptWithFallbackAsync(global::App.Serialization.PrintDocument payload, PrintingOptions options, CancellationToken cancellationToken)
        {
            var receiptType = payload.Request.Data.ReceiptType;
            var writerFactory = this._docSequencer.CreatePoolBackupReceiptFactory(receiptType);
            return this.PrintAsyncImplementation(writerFactory, payload, options, cancellationToken);
        }

        public Task<PrintResult> PrintDefaultReceiptAsync(NonfiscalReceipt payload, PrintingOptions options, CancellationToken cancellationToken)
        {
            // Nonfiscal receipts use the deck factory, which takes no receipt type.
            var writerFactory = this._docSequencer.CreateDeckFactory();
            return this.PrintAsyncImplementation(writerFactory, payload, options, cancellationToken);
        }

        /// <summary>
        /// Generic over the request type so that all three print methods share this pipeline.
        /// </summary>
        private async Task<PrintResult> PrintAsyncImplementation<TRequest>(IDocumentWriterFactory<TRequest> writerFactory, TRequest payload, PrintingOptions options, CancellationToken token)
        {
            if (writerFactory == null)
            {
                throw new ArgumentNullException(nameof(writerFactory));
            }

            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            // Cancellation is checked here before rendering and then only passed on to the device
            // print call; the two render steps do not observe it.
            token.ThrowIfCancellationRequested();

            // The stopwatch exists only when debug logging is enabled; otherwise the
            // null-conditional calls make all timing a no-op.
            Stopwatch? debugStopwatch = this._logger.IsEnabled(LogLevel.Debug) ? Stopwatch.StartNew() : null;

            var writer = writerFactory.Render(payload) ?? throw new InvalidOperationException("Unable to resolve document writer.");
            debugStopwatch?.Stop();
            this._logger.LogDebug("Document writer resolved in {Elapsed} msec.", debugStopwatch?.ElapsedMilliseconds);
            // Restart clears and starts the stopwatch, so each logged time covers a single stage.
            debugStopwatch?.Restart();

            // A null from either render step throws before anything is sent to the device.
            var surface = this._surface.Render(writer) ?? throw new InvalidOperationException("Unable to resolve layout.");

            debugStopwatch?.Stop();
            this._logger.LogDebug("Document layout resolved as {SurfaceType} - surface. Elapsed {Elapsed} msec.", surface.MediaType, debugStopwatch?.ElapsedMilliseconds);
            debugStopwatch?.Restart();


            // The finally block disposes the surface after success, failure or cancellation, but
            // only when the surface implements IDisposable.
            try
            {
                var result = await this._visitor.PrintAsync(surface, options, token).ConfigureAwait(false);
                debugStopwatch?.Stop();
                this._logger.LogDebug("Printing completed in {Elapsed} msec.", debugStopwatch?.ElapsedMilliseconds);

                return result;
            }
            finally
            {
                (surface as IDisposable)?.Dispose();
            }
        }
    }
}
