/*
 * Builds garleLia fiscal devices. CanCreate accepts a fiscal only when its type matches
 * SupportedFiscalType and its DKP is a valid ORP code, and Create repeats that check before
 * building anything. Each device gets its own settings, client, receipt factory and print service,
 * built from that fiscal. The repositories, date provider and logger factory are injected once and
 * the same instances are handed to every device this factory creates. Creation is synchronous, and
 * the result is returned as an already completed task.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using WellaLio;
using WellaLio.Core.Data;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Client;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Printing;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Providers;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Repositories;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Factories
{
    /// <summary>
    /// Builds Portos garleLia fiscal devices for fiscals whose type matches SupportedFiscalType and
    /// whose DKP is a valid ORP code.
    /// </summary>
    internal class PortosGarleliaDeviceFactory : IFiscalDeviceFactory
    {
        /// <summary>
        /// Compared without regard to case against IFiscal.Type in CanCreate.
        /// </summary>
        public const string SupportedFiscalType = "portos-garlelia-api";

        /// <summary>
        /// These repositories and the date provider are shared by every device this factory
        /// instance creates, not built per device.
        /// </summary>
        private readonly CurrencyRepository currencyRepository;

        private readonly CurrentDailySalesReportRepository currentDsrRepository;

        private readonly DailySalesReportRepository dsrRepository;

        private readonly TicketRepository ticketRepository;

        private readonly VatRateRepository vatRateRepository;

        private readonly ICurrentDateProvider currentDateProvider;

        private readonly ILoggerFactory loggerFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="PortosGarleliaDeviceFactory"/> class.
        /// </summary>
        public PortosGarleliaDeviceFactory(
            ILoggerFactory loggerFactory,
            CurrencyRepository currencyRepository,
            CurrentDailySalesReportRepository currentDsrRepository,
            DailySalesReportRepository dsrRepository,
            TicketRepository ticketRepository,
            VatRateRepository vatRateRepository,
            ICurrentDateProvider currentDateProvider)
        {
            // Every dependency is checked here once, so Create can pass them on without checking
            // again.
            this.loggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));
            this.currencyRepository = currencyRepository ?? throw new ArgumentNullException(nameof(currencyRepository));
            this.currentDsrRepository = currentDsrRepository ?? throw new ArgumentNullException(nameof(currentDsrRepository));
            this.dsrRepository = dsrRepository ?? throw new ArgumentNullException(nameof(dsrRepository));
            this.ticketRepository = ticketRepository ?? throw new ArgumentNullException(nameof(ticketRepository));
            this.vatRateRepository = vatRateRepository ?? throw new ArgumentNullException(nameof(vatRateRepository));
            this.currentDateProvider = currentDateProvider ?? throw new ArgumentNullException(nameof(currentDateProvider));
        }

        /// <summary>
        /// Determines whether this factory can create a fiscal device from the specified fiscal.
        /// </summary>
        public bool CanCreate(IFiscal fiscal)
        {
            if (fiscal == null)
            {
                // A null fiscal gives false instead of throwing, so CanCreate can safely be used
                // to probe any fiscal; Create throws for null.
                return false;
            }

            // The comparison ignores case, so "PORTOS-GARLELIA-API" also matches.
            bool typeOk = string.Compare(SupportedFiscalType, fiscal.Type, true) == 0;
            // The DKP must pass ORPCode.IsValid, which Create relies on before it constructs an
            // ORPCode from it.
            bool dkpOk = ORPCode.IsValid(fiscal.DKP);

            return typeOk && dkpOk;
        }

        /// <summary>
        /// Creates a fiscal device from the specified fiscal asynchronously.
        /// </summary>
        public Task<IFiscalDevice> Create(IFiscal fiscal, CancellationToken cancellationToken)
        {
            if (fiscal == null)
            {
                throw new ArgumentNullException(nameof(fiscal));
            }

            // CanCreate is checked again, so a caller that skipped it gets ArgumentException for
            // an unsupported type or invalid DKP before any object is built.
            if (!CanCreate(fiscal))
            {
                throw new ArgumentException("Not supported fiscal provided.", nameof(fiscal));
            }

            // Settings are built from the fiscal itself, and the ORP code goes only to the print
            // service.
            var orpCode = new ORPCode(fiscal.DKP);
            var settings = new GarleliaFiscalDeviceSettings(fiscal);

            // The same client instance is used by both the print service and the device.
            var garleliaClient = new GarleLiaClient(settings, loggerFactory);
            var receiptFactory = new GarleliaReceiptFactory(settings);
            var printService = new PrintService(garleliaClient, orpCode, currentDateProvider);

            // The fiscal's Name becomes the device's name, and all shared repositories and the
            // date provider are passed in alongside the objects built for this fiscal.
            var fiscalDevice = new PortosGarleliaFiscalDevice(
                fiscalName: fiscal.Name,
                settings: settings,
                client: garleliaClient,
                receiptFactory: receiptFactory,
                ticketRepository: ticketRepository,
                currencyRepository: currencyRepository,
                currentDsrRepository: currentDsrRepository,
                dailySalesReportRepository: dsrRepository,
                vatRateRepository: vatRateRepository,
                currentDateProvider: currentDateProvider,
                printService: printService);

            // Return fiscal device instance.
            return Task.FromResult((IFiscalDevice)fiscalDevice);
        }
    }
}
