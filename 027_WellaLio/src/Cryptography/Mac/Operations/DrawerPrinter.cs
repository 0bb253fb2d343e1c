/*
 * Sends receipts, status queries and cash-drawer commands to a POS printer through an
 * IPosPrinterConnector. Each public operation opens its own connection scope and disposes it
 * before returning, so no connection is kept between calls. Printing and closing first call
 * EnsureReadyAsync, which throws PrinterNotReadyException unless the printer reports Ready.
 * Opening the drawer skips that check and reports failure as a false result instead of throwing.
 */
using Annotations;
using App.Printing2;
using App.ValidationRules;
using Conversions;
using Messages;
using Microsoft.Extensions.Logging;
using WellaLio;
using WellaLio.Core.Services;
using CyroRex.EscPos;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using App.Serialization;
using WellaLio.Configuration;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;
using IRecordRepository = App.ValidationRules.IRecordRepository;
using PrintDocument = Conversions.PrintDocument;

namespace Cryptography.Mac.Operations
{
    internal sealed class DrawerPrinter : PrintJobBase
    {
        private readonly IPosPrinterConnector connector;
        private readonly PosPrinterDrawerConfiguration drawerConfiguration;
        private readonly Microsoft.Extensions.Logging.ILogger<DrawerPrinter> logger;
        /// <summary>
        /// A one-element list built once per instance and handed out by SupportedMediaTypes.
        /// </summary>
        private readonly IReadOnlyCollection<string> supportedMediaTypes = [Strings.GetSupportedMediaType()];

        
        public DrawerPrinter(IPosPrinterConnector connector, IRecordRepository recordRepository, IDateTimeProvider dateTimeProvider, PosPrinterDrawerConfiguration drawerConfiguration, Microsoft.Extensions.Logging.ILoggerFactory loggerFactory)
            : base(recordRepository, dateTimeProvider)
        {
            // The factory is only needed to create the logger below. recordRepository and
            // dateTimeProvider go to the base constructor without being checked here.
            if (loggerFactory == null) throw new ArgumentNullException("loggerFactory");
            this.connector = connector ?? throw new ArgumentNullException(nameof(connector));
            this.drawerConfiguration = drawerConfiguration ?? throw new ArgumentNullException(nameof(drawerConfiguration));
            this.logger = loggerFactory.CreateLogger<DrawerPrinter>();
        }


        protected override bool IsAutoOpenDrawerEnabled => this.drawerConfiguration.Enabled;


        protected override IReadOnlyCollection<string> SupportedMediaTypes => this.supportedMediaTypes;


        protected override async Task<PrintResult> PrintCoreAsync(PrintDocument document, CancellationToken cancellationToken)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            ConnectionScope connection;
            MemoryStream memoryStream;
            // ConnectAsync is used rather than TryConnectAsync, so a failed connect reaches the
            // caller as an exception. The finally block disposes the scope even when the readiness
            // check or the write throws.
            connection = await this.connector.ConnectAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                await EnsureReadyAsync(connection, cancellationToken).ConfigureAwait(false);

                // The whole document is rendered into memory before anything is sent. If rendering
                // fails, no partial receipt reaches the printer.
                using (memoryStream = new MemoryStream())
                {
                    await document.WriteToAsync(memoryStream, cancellationToken).ConfigureAwait(false);

                    await connection.WriteAsync(memoryStream.ToArray(), cancellationToken).ConfigureAwait(false);

                    this.logger.LogDebug("Receipt printed successfully.");

                    // Success is only reported after the write completes; every failure surfaces
                    // as an exception, never as a false result.
                    return new PrintResult(true);
                }
            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }
        }


        public override async Task<PrinterStatusInfo> GetPrinterStatusAsync(CancellationToken cancellationToken)
        {
            ConnectionScope connection;
            // TryConnectAsync may yield null, which is reported as NotAvailable rather than
            // thrown.
            connection = await this.connector.TryConnectAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                if (connection == null)
                    return PrinterStatusInfo.NotAvailable;

                return await App.Printing.PrinterStatusReader.ReadStatusAsync(connection, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }
        }


        /// <summary>
        /// Closing sends no bytes. It only connects, checks readiness and disposes the scope, so a
        /// printer that is not ready makes this throw.
        /// </summary>
        public override Task CloseAsync(CancellationToken cancellationToken)
        {
            return CloseCoreAsync(cancellationToken);

            async Task CloseCoreAsync(CancellationToken ct)
            {
                ConnectionScope connection;
                connection = await this.connector.ConnectAsync(ct).ConfigureAwait(false);
                try
                {
                    await EnsureReadyAsync(connection, ct).ConfigureAwait(false);
                }
                finally
                {
                    if (connection != null)
                        connection.Dispose();
                }
            }
        }


        public override async Task<OpenDrawerResult> OpenDrawerAsync(DrawerPin? pin, CancellationToken ct)
        {
            DrawerConnector drawerConnector;

            try
            {
                // An explicit pin overrides the configured one. For example, a null pin with a
                // configured Pin5 gives ConnectorPin5. An unmapped pin throws inside the try and
                // ends as a false result.
                if (pin != null)
                    drawerConnector = pin.Value.ToDrawerConnector();
                else
                    drawerConnector = this.drawerConfiguration.Pin.ToDrawerConnector();

                var connection = await this.connector.ConnectAsync(ct).ConfigureAwait(false);
                using (connection)
                {
                    // The command bytes go straight to the connection without a status check,
                    // unlike printing.
                    await connection.WriteAsync(EscPosPrinter.OpenDrawer(drawerConnector, 50, 250), ct).ConfigureAwait(false);
                }

                return new OpenDrawerResult(true);
            }
            catch (Exception exception)
            {
                this.logger.LogError(exception, "Cannot open cash drawer.");
                return new OpenDrawerResult(false);
            }
        }


        private static async Task EnsureReadyAsync(ConnectionScope connection, CancellationToken cancellationToken)
        {
            PrinterStatusInfo statusInfo;
            statusInfo = await App.Printing.PrinterStatusReader.ReadStatusAsync(connection, cancellationToken).ConfigureAwait(false);

            // Unknown gets its own message because no status could be read. Any status other than
            // Ready or Unknown is passed to FromStatus, which is given the full status info.
            switch (statusInfo.Status)
            {
                case PrinterStatus.Unknown:
                    throw new PrinterNotReadyException("Printer status information cannot be read.");

                case PrinterStatus.Ready:
                    break;

                default:
                    throw PrinterNotReadyException.FromStatus(statusInfo, "Printer is not ready.");
            }
        }
    }
}
