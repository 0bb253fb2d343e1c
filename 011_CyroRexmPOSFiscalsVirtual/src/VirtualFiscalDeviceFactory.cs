/*
 * Builds virtual fiscal devices for fiscals whose Type is "Virtual" and that have a non-empty DKP.
 * The five repositories it receives are shared by every device it creates. Each Create call builds
 * a new system clock provider, a print service chosen from the fiscal's settings, ticket and
 * report services scoped to the fiscal name, and a VAT service. All of these go into a
 * VirtualFiscalService, which the returned VirtualFiscalDevice delegates to. Create does not
 * repeat the type or DKP checks made by CanCreate.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals.Virtual.Repositories;
using CyroRex.mPOS.Fiscals.Virtual.Services;
using CyroRex.mPOS.Fiscals.Virtual.Services.CurrentDateProviders;
using CyroRex.mPOS.Fiscals.Virtual.Services.Printing;
using CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents;

namespace CyroRex.mPOS.Fiscals.Virtual
{
    /// <summary>
    /// A factory for creating <see cref="IFiscalDevice"/> instances that implements
    /// virtual fiscals.
    /// </summary>
    public sealed class VirtualFiscalDeviceFactory : IFiscalDeviceFactory
    {
        /// <summary>
        /// Compared with fiscal.Type using case-sensitive string equality, so "virtual" makes
        /// CanCreate return false.
        /// </summary>
        private const string FiscalType = "Virtual";

        private readonly ICurrencyRepository currencyRepository;
        private readonly IVatRateRepository vatRateRepository;
        private readonly ITicketRepository ticketRepository;
        private readonly IDailySalesReportRepository dsrRepository;
        private readonly ICurrentDailySalesReportRepository currentDsrRepository;

        public VirtualFiscalDeviceFactory(
            ICurrencyRepository currencyRepository,
            IVatRateRepository vatRateRepository,
            ITicketRepository ticketRepository,
            IDailySalesReportRepository dsrRepository,
            ICurrentDailySalesReportRepository currentDsrRepository)
        {
            this.currencyRepository = currencyRepository ?? throw new ArgumentNullException(nameof(currencyRepository));
            this.vatRateRepository = vatRateRepository ?? throw new ArgumentNullException(nameof(vatRateRepository));
            this.ticketRepository = ticketRepository ?? throw new ArgumentNullException(nameof(ticketRepository));
            this.dsrRepository = dsrRepository ?? throw new ArgumentNullException(nameof(dsrRepository));
            this.currentDsrRepository = currentDsrRepository ?? throw new ArgumentNullException(nameof(currentDsrRepository));
        }

        /// <summary>
        /// A null fiscal throws, while a wrong type or a null or empty DKP only returns false.
        /// </summary>
        public bool CanCreate(IFiscal fiscal)
        {
            if (fiscal is null)
                throw new ArgumentNullException(nameof(fiscal));
            else if (fiscal.Type != FiscalType)
                return false;
            else if (string.IsNullOrEmpty(fiscal.DKP))
                return false;
            else
                return true;
        }

        public Task<IFiscalDevice> Create(IFiscal fiscal, CancellationToken cancellationToken)
        {
            if (fiscal is null)
                throw new ArgumentNullException(nameof(fiscal));

            string dkp = fiscal.DKP;
            string fiscalName = fiscal.Name;
            // The same clock instance goes to both the print service and the fiscal service, so
            // they share one date source.
            var currentDateProvider = new SystemCurrentDateProvider();
            var printService = CreatePrintService(fiscal.Settings, currentDateProvider);
            var fiscalService = CreateFiscalService(dkp, fiscalName, printService, currentDateProvider);

            var device = new VirtualFiscalDevice(fiscalService);

            // Nothing here awaits, so the returned task is already complete.
            return Task.FromResult<IFiscalDevice>(device);
        }

        private IPrintService CreatePrintService(FiscalSettings fiscalSettings, ICurrentDateProvider currentDateProvider)
        {
            // A fiscal without settings makes Create throw, naming fiscalSettings as the argument.
            if (fiscalSettings is null)
                throw new ArgumentNullException(nameof(fiscalSettings));

            IPrintService printService;

            // A missing or empty PrinterAddress setting selects NoOpPrintService instead of the
            // spooler printer.
            string printerName = fiscalSettings.GetAsOrDefault<string>("PrinterAddress");

            if (string.IsNullOrEmpty(printerName))
            {
                printService = new NoOpPrintService();
            }
            else
            {
                // Print options are read from the same settings only when a printer address is
                // present.
                DocumentPrintOptions printOptions = DocumentPrintOptions.Create(fiscalSettings);
                printService = new WinSpoolerPrintService(printerName, printOptions, currentDateProvider);
            }

            return printService;
        }

        private IVirtualFiscalService CreateFiscalService(string dkp, string fiscalName, IPrintService printService, Services.ICurrentDateProvider currentDateProvider)
        {
            // The ticket and report services filter by the fiscal name, so devices for different
            // fiscals share repositories but see separate records.
            var tickets = new TicketService(fiscalName, ticketRepository);
            var dsrs = new DailySalesReportService(fiscalName, dsrRepository);
            var currentDsrs = new CurrentDailySalesReportService(fiscalName, currentDsrRepository);

            // The VAT service takes no fiscal name, so every device reads the same rate list.
            var vatService = new VatService(vatRateRepository);

            return new VirtualFiscalService(dkp, printService, currentDateProvider, currencyRepository, vatService, tickets, dsrs, currentDsrs);
        }
    }
}
