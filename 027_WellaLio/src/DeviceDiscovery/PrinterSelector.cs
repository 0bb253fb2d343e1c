/*
 * Sends each printer operation to one of two printers, picking the online printer when the
 * protocol ping succeeds and the offline printer otherwise. Every forwarding method pings first
 * through the same private selector, so the choice is made again on each call rather than once at
 * construction. The last ping result is kept only to log a message when the connection state is
 * first learned or changes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using WellaLio;
using App.Device;
using App.Serialization;
using Messages;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using IPrinter = App.Serialization.IPrinter;

namespace DeviceDiscovery
{
    internal sealed class PrinterSelector : IPrinter
    {
        private readonly IProtocol _protocol;
        private readonly IPrinter _onlinePrinter;
        private readonly IPrinter _offlinePrinter;
        private readonly ILogger<PrinterSelector> _logger;
        /// <summary>
        /// Null until the first ping, then the last ping result, used only to decide whether to
        /// log.
        /// </summary>
        private bool? _isOnline;
        private readonly PrinterName _name;

        public PrinterSelector(IProtocol protocol, IPrinter onlinePrinter, IPrinter offlinePrinter, ILoggerFactory loggerFactory)
        {
            if (loggerFactory == null)
            {
                throw new ArgumentNullException(nameof(loggerFactory));
            }

            _protocol = protocol ?? throw new ArgumentNullException(nameof(protocol));
            _onlinePrinter = onlinePrinter ?? throw new ArgumentNullException(nameof(onlinePrinter));
            _offlinePrinter = offlinePrinter ?? throw new ArgumentNullException(nameof(offlinePrinter));

            _logger = loggerFactory.CreateLogger<PrinterSelector>();

            // Name returns one value no matter which printer serves a call, so both printers must
            // report the same name.
            if (onlinePrinter.Name != offlinePrinter.Name)
            {
                throw new ArgumentException(Strings.OnlineAndOfflinePrinterNameExceptionMessage, nameof(onlinePrinter));
            }
            _name = offlinePrinter.Name;
        }

        public PrinterName Name => _name;

        /// <summary>
        /// Like the other forwarding methods, this pings before delegating, so two calls in a row
        /// may reach different printers.
        /// </summary>
        public async Task<PrinterInfo> GetInfoAsync(CancellationToken ct)
        {
            var printer = await GetPrinterAsync(ct).ConfigureAwait(false);
            return await printer.GetInfoAsync(ct).ConfigureAwait(false);
        }

        public async Task<PrinterStatusInfo> GetStatusAsync(CancellationToken ct)
        {
            var printer = await GetPrinterAsync(ct).ConfigureAwait(false);
            return await printer.GetStatusAsync(ct).ConfigureAwait(false);
        }

        public async Task InitializeAsync(CancellationToken ct)
        {
            var printer = await GetPrinterAsync(ct).ConfigureAwait(false);
            await printer.InitializeAsync(ct).ConfigureAwait(false);
        }

        public async Task<PrintResult> PrintReceiptAsync(PrintDocument document, PrintingOptions options, CancellationToken ct)
        {
            var printer = await GetPrinterAsync(ct).ConfigureAwait(false);
            return await printer.PrintReceiptAsync(document, options, ct).ConfigureAwait(false);
        }

        public async Task<PrintResult> PrintReceiptWithFallbackAsync(PrintDocument document, PrintingOptions options, CancellationToken ct)
        {
            var printer = await GetPrinterAsync(ct).ConfigureAwait(false);
            return await printer.PrintReceiptWithFallbackAsync(document, options, ct).ConfigureAwait(false);
        }

        public async Task<PrintResult> PrintDefaultReceiptAsync(NonfiscalReceipt receipt, PrintingOptions options, CancellationToken ct)
        {
            var printer = await GetPrinterAsync(ct).ConfigureAwait(false);
            return await printer.PrintDefaultReceiptAsync(receipt, options, ct).ConfigureAwait(false);
        }

        public async Task<OpenDrawerResult> OpenDrawerAsync(DrawerPin? pin, CancellationToken ct)
        {
            var printer = await GetPrinterAsync(ct).ConfigureAwait(false);
            return await printer.OpenDrawerAsync(pin, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// A ping failure or cancellation propagates to the caller, and neither printer is used.
        /// </summary>
        private async Task<IPrinter> GetPrinterAsync(CancellationToken ct)
        {
            var isOnline = await _protocol.PingAsync(ct).ConfigureAwait(false);

            // Example: pings returning true, false, false log "online" on the first call,
            // "offline" on the second, and nothing on the third.
            if (!_isOnline.HasValue || _isOnline != isOnline)
            {
                _isOnline = isOnline;
                _logger.LogInformation(Strings.CombinedPrinterLogMessageTemplate, isOnline ? Strings.Online : Strings.Offline);
            }

            // The choice follows this call's ping only, not any earlier result.
            return isOnline ? _onlinePrinter : _offlinePrinter;
        }
    }
}
