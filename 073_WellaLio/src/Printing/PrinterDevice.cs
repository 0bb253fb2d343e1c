/*
 * Adapts a Chdu device to the PrinterDriverBase contract. Printing writes each record's bytes
 * through the ChduStorage streamer, while opening the drawer and reading status go straight to the
 * Chdu instance. Before the first print, the driver sets the self-service port's baud rate once
 * and records that in a per-instance flag, so later prints skip that step.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CyroRex.GardaVio;
using CyroRex.GardaVio.Models;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Services;
using App.Printing;
using Protocol;
using WellaLio;

namespace Printing
{
    internal sealed class PrinterDevice : PrinterDriverBase
    {
        #region Constructors

        /// <summary>
        /// The same ChduStorage object is handed to the base class and kept here, so
        /// MemoryStreamer, GetStorageInfoAsync and PrintRecordAsync all work on one streamer.
        /// </summary>
        internal PrinterDevice(Chdu chdu, PrinterOptions options, int selfServiceDesiredBaudRate, ChduStorage chduMemoryStreamer, string id, IDateTimeProvider dateTimeProvider, PrinterConfig config, PrinterState state, ILoggerFactory loggerFactory)
            : base(chduMemoryStreamer, options, id, config, state, dateTimeProvider, loggerFactory)
        {
            ChduInstance = chdu ?? throw new ArgumentNullException(nameof(chdu));

            // The default for int is 0, so only zero is rejected; any other value is kept and
            // later cast to ChduPrinterBaudRate without further checks.
            if (selfServiceDesiredBaudRate == default)
            {
                throw new ArgumentOutOfRangeException(nameof(selfServiceDesiredBaudRate), $"Invalid value.");
            }

            SelfServiceDesiredBaudRate = selfServiceDesiredBaudRate;

            ChduMemoryStreamer = chduMemoryStreamer ?? throw new ArgumentNullException(nameof(chduMemoryStreamer));
        }

        #endregion

        #region Public properties

        public sealed override ProductId StorageProductId => new ProductId(manufacturerId: 64, productId: 1);

        public sealed override bool IsPrinterReadynessRequired => false;

        #endregion

        #region PrinterDriverBase overrides

        public sealed override IMemoryStreamer MemoryStreamer => ChduMemoryStreamer;

        protected override Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken)
        {
            return ChduMemoryStreamer.GetStorageInfoAsync(cancellationToken);
        }

        protected override async Task<IStorageWriteResult> PrintRecordAsync(PrintRecord record, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // The flag is set only after SetPrinterBaudRateAsync finishes, so if that call throws,
            // the flag stays false and the next print tries the negotiation again.
            if (!SelfServiceInitializationDone)
            {
                // Negotiate desired operational baud rate with the printer (self service mode).
                await ChduInstance.SetPrinterBaudRateAsync((ChduPrinterBaudRate)SelfServiceDesiredBaudRate, ChduPrinterPort.SelfService)
                    .ConfigureAwait(false);

                SelfServiceInitializationDone = true;
            }

            // If Content is null, null is passed on to WriteBytesAsync; otherwise the sequence is
            // copied into a new array.
            return await ChduMemoryStreamer.WriteBytesAsync(record.Content?.ToArray())
                .ConfigureAwait(false);
        }

        protected override Task OpenDrawerAsync(DrawerPin pin, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var connector = DrawerConnectorFactory.GetDrawerConnectorFromPin(pin);

            // The token is checked only before the call and is not passed on, so cancelling does
            // not stop a drawer command that has already started.
            return ChduInstance.OpenDrawerAsync(connector);
        }

        protected override async Task<PrinterStatus> GetPrinterStatusAsync(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var status = await ChduInstance.GetStatusAsync()
                .ConfigureAwait(false);

            // Only two statuses come back: a ready printer maps to Ready, and any other state maps
            // to BusyHardware.
            return status.IsPrinterReady ? PrinterStatus.Ready : PrinterStatus.BusyHardware;
        }

        #endregion

        #region Helpers

        private Chdu ChduInstance { get; }

        private ChduStorage ChduMemoryStreamer { get; }

        private int SelfServiceDesiredBaudRate { get; }

        /// <summary>
        /// Starts false for each new instance, so every new driver negotiates the baud rate again
        /// on its first print.
        /// </summary>
        private bool SelfServiceInitializationDone { get; set; }

        #endregion
    }
}
