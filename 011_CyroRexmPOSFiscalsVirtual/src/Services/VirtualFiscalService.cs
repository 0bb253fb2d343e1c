/*
 * Runs a software fiscal device on top of stored daily sales reports. Tickets and cash transfers
 * go into the current open report, loaded from currentDsrService or, if none exists, created empty
 * with the next number and saved. Each change is then saved back through the same service. Closing
 * the day closes and prints the current report and deletes it from that store, so the next
 * operation starts a new one. Copies and interval reports only read stored reports and tickets and
 * hand them to the print service.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals.Virtual.Models;
using CyroRex.mPOS.Fiscals.Virtual.Repositories;
using CyroRex.mPOS.Fiscals.Virtual.Resources;
using CyroRex.mPOS.Fiscals.Virtual.Services.Printing;
using Money = CyroRex.Math.Money;
using DailySalesReport = CyroRex.mPOS.Fiscals.Virtual.Models.DailySalesReport;
using IntervalSalesReportType = CyroRex.mPOS.Fiscals.Virtual.Models.IntervalSalesReportType;

namespace CyroRex.mPOS.Fiscals.Virtual.Services
{
    internal sealed class VirtualFiscalService: IVirtualFiscalService
    {
        private readonly string cashRegisterCode;
        private readonly IPrintService printService;
        private readonly ICurrentDateProvider currentDateProvider;
        private readonly ICurrencyRepository currencyRepository;
        private readonly IVatService vatRateService;
        private readonly ITicketService ticketService;
        private readonly IDailySalesReportService dailySalesReportService;
        private readonly ICurrentDailySalesReportService currentDsrService;

        public VirtualFiscalService(
            string cashRegisterCode,
            IPrintService printService,
            ICurrentDateProvider currentDateProvider,
            ICurrencyRepository currencyRepository,
            IVatService vatRateService,
            ITicketService ticketService,
            IDailySalesReportService dailySalesReportService,
            ICurrentDailySalesReportService currentDsrService)
        {
            // Null and empty codes are both rejected, so GetCashRegisterCode always returns a
            // non-empty string.
            if (string.IsNullOrEmpty(cashRegisterCode))
                throw new ArgumentNullException(nameof(cashRegisterCode));
            this.cashRegisterCode = cashRegisterCode;

            this.printService = printService
                ?? throw new ArgumentNullException(nameof(printService));

            this.currentDateProvider = currentDateProvider
                ?? throw new ArgumentNullException(nameof(currentDateProvider));

            this.currencyRepository = currencyRepository
                ?? throw new ArgumentNullException(nameof(currencyRepository));

            this.vatRateService = vatRateService
                ?? throw new ArgumentNullException(nameof(vatRateService));

            this.ticketService = ticketService
                ?? throw new ArgumentNullException(nameof(ticketService));

            this.dailySalesReportService = dailySalesReportService
                ?? throw new ArgumentNullException(nameof(dailySalesReportService));

            this.currentDsrService = currentDsrService
                ?? throw new ArgumentNullException(nameof(currentDsrService));
        }

        public string GetCashRegisterCode()
            => this.cashRegisterCode;

        public async Task<IFiscalClosedRecordInfo> CloseTicketAsync(
            Ticket ticket,
            FiscalDeviceCloseTicketContext context,
            CancellationToken cancellationToken)
        {
            if (ticket == null)
                throw new ArgumentNullException(nameof(ticket));
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Only printed tickets are accepted; the form is read from the context, not from the
            // ticket argument.
            if (context.Ticket.Form != TicketForm.Print)
                throw new NotSupportedException(Messages.EmailTicketFormNotSupported);

            // The ticket is checked before the current report is loaded or created, so a rejected
            // ticket leaves storage untouched.
            ticket.ThrowIfCannotBeClosed();

            var currentDsr = await this.GetOrCreateCurrentDsr(cancellationToken)
                .ConfigureAwait(false);
            // Ticket and report must share a currency label; a newly created report always takes
            // the domestic currency.
            if (currentDsr.CurrencyLabel != ticket.CurrencyLabel)
                throw new InvalidOperationException("Mismatch between currency labels.");

            // Adds the ticket to the in-memory report and returns its record info, with the date
            // provider passed in.
            var recordInfo = currentDsr.AddTicket(ticket, this.currentDateProvider);

            // The ticket prints before the report is saved, so if printing throws, the stored
            // current report stays as it was before this ticket.
            this.printService.PrintTicket(ticket, currentDsr.VatRates, recordInfo, context.Ticket.FormOptions);

            await this.CreateOrUpdateCurrentDsr(currentDsr, cancellationToken)
                .ConfigureAwait(false);

            return recordInfo;
        }

        /// <summary>
        /// Deposits always carry a non-negative amount: -50 and 50 both become 50.
        /// </summary>
        public Task<IFiscalClosedRecordInfo> MakeDepositAsync(Money amount, CancellationToken cancellationToken)
        {
            var nonNegativeAmount = new Money(System.Math.Abs(amount.Amount), amount.CurrencyLabel);
            return this.MakeCashTransfer(nonNegativeAmount, cancellationToken);
        }

        /// <summary>
        /// Withdrawals always carry a non-positive amount: 50 and -50 both become -50.
        /// </summary>
        public Task<IFiscalClosedRecordInfo> MakeWithDrawalAsync(Money amount, CancellationToken cancellationToken)
        {
            var nonPositiveAmount = new Money(System.Math.Abs(amount.Amount) * -1, amount.CurrencyLabel);
            return this.MakeCashTransfer(nonPositiveAmount, cancellationToken);
        }

        /// <summary>
        /// Shared by deposit and withdrawal; the sign of the amount is the only thing that differs
        /// between the two callers.
        /// </summary>
        private async Task<IFiscalClosedRecordInfo> MakeCashTransfer(Money amount, CancellationToken cancellationToken)
        {
            var currentDsr = await this.GetOrCreateCurrentDsr(cancellationToken)
                .ConfigureAwait(false);
            if (currentDsr.CurrencyLabel != amount.CurrencyLabel)
                throw new InvalidOperationException("Mismatch between currency labels.");

            // The returned transfer serves both as the record to print and as the closed-record
            // info handed back to the caller.
            var cashTransfer = currentDsr.CashTransfer(amount, this.currentDateProvider);

            // Unlike ticket closing, the report is saved before printing, so a print failure still
            // leaves the transfer recorded.
            await this.CreateOrUpdateCurrentDsr(currentDsr, cancellationToken)
                .ConfigureAwait(false);

            this.printService.PrintCashTransfer(cashTransfer);

            return cashTransfer;
        }

        /// <summary>
        /// With no current report, this first creates and saves an empty one and then closes it.
        /// </summary>
        public async Task<IDailySalesReportFiscalInfoContext> DoDailySalesReportAsync(CancellationToken cancellationToken)
        {
            var currentDsr = await this.GetOrCreateCurrentDsr(cancellationToken)
                .ConfigureAwait(false);

            // Close must come before printing, because DailySalesReportDocument reads the close
            // date and throws if it is missing.
            var dailySalesReportContext = currentDsr.Close(this.currentDateProvider);
            
            this.printService.PrintDailySalesReport(currentDsr);

            // Removing the current report makes the next GetOrCreateCurrentDsr start a new one. If
            // printing threw, this delete is skipped and the stored report stays.
            await this.currentDsrService.Delete(cancellationToken)
                .ConfigureAwait(false);

            return dailySalesReportContext;
        }

        /// <summary>
        /// Opening the drawer goes straight to the print service and neither reads nor creates a
        /// report.
        /// </summary>
        public void OpenCashDrawer()
            => this.printService.OpenDrawer();

        /// <summary>
        /// This may create and save an empty current report when none exists; it then prints the
        /// report without changing it.
        /// </summary>
        public async Task PrintOverviewSalesReportAsync(CancellationToken cancellationToken)
        {
            var currentDsr = await this.GetOrCreateCurrentDsr(cancellationToken)
                .ConfigureAwait(false);

            this.printService.PrintOverviewSalesReport(currentDsr);
        }

        public async Task PrintIntervalSalesReportAsync(
            NumericInterval interval,
            IntervalSalesReportType intervalSalesReportType, 
            CancellationToken cancellationToken)
        {
            // Loads the stored reports in the numeric range; an empty result is an error, not an
            // empty printout.
            var dsrs = await this.dailySalesReportService.Get(interval, cancellationToken)
                .ConfigureAwait(false);
            
            if (dsrs.Length == 0)
                throw new InvalidOperationException(Messages.NoDailySalesReportFoundInSpecifiedInterval);

            var intervalsReports = new IntervalSalesReports(interval, dsrs);

            this.printService.PrintIntervalSalesReport(intervalsReports, intervalSalesReportType);
        }

        /// <summary>
        /// Same flow as the numeric overload, selecting reports by date range instead.
        /// </summary>
        public async Task PrintIntervalSalesReportAsync(
            DateTimeInterval interval, 
            IntervalSalesReportType intervalSalesReportType, 
            CancellationToken cancellationToken)
        {
            var dsrs = await this.dailySalesReportService.Get(interval, cancellationToken)
                .ConfigureAwait(false);
            
            if (dsrs.Length == 0)
                throw new InvalidOperationException(Messages.NoDailySalesReportFoundInSpecifiedInterval);

            var intervalsReports = new IntervalSalesReports(interval, dsrs);

            this.printService.PrintIntervalSalesReport(intervalsReports, intervalSalesReportType);
        }

        /// <summary>
        /// Non-fiscal text goes straight to the printer and never touches the current report.
        /// </summary>
        public void PrintNonfiscalRecord(string text)
            => this.printService.PrintNonfiscalRecord(text);
        
        /// <summary>
        /// Copies by number, by close date and of the last report all fail with
        /// InvalidOperationException when no report matches.
        /// </summary>
        public async Task PrintDailySalesReportCopyAsync(uint dsrNo, CancellationToken cancellationToken)
        {
            var dsr = await this.dailySalesReportService.Get(dsrNo, cancellationToken)
                .ConfigureAwait(false);

            if (dsr == null)
                throw new InvalidOperationException(
                    string.Format(Messages.DailySalesReportWithNumberNotFoundFormat, dsrNo));

            this.printService.PrintDailySalesReportCopy(dsr);
        }
        
        public async Task PrintDailySalesReportCopyAsync(DateTime dsrCloseDate, CancellationToken cancellationToken)
        {
            var dsr = await this.dailySalesReportService.Get(dsrCloseDate, cancellationToken)
                .ConfigureAwait(false);
            
            if (dsr == null)
                throw new InvalidOperationException(Messages.DailySalesReportNotFound);

            this.printService.PrintDailySalesReportCopy(dsr);
        }
        
        public async Task PrintLastDailySalesReportCopyAsync(CancellationToken cancellationToken)
        {
            var dsr = await this.dailySalesReportService.GetLast(cancellationToken)
                .ConfigureAwait(false);
            
            if (dsr == null)
                throw new InvalidOperationException(Messages.DailySalesReportNotFound);

            this.printService.PrintDailySalesReportCopy(dsr);
        }
        
        /// <summary>
        /// Reads the current report without creating one, so the last ticket is looked up only
        /// within the open day.
        /// </summary>
        public async Task PrintLastTicketCopyAsync(CancellationToken cancellationToken)
        {
            var currentDsr = await this.GetCurrentDsrOrDefault(cancellationToken)
                .ConfigureAwait(false);
            if (currentDsr == null)
                throw new InvalidOperationException(Messages.CurrentDailySalesReportNotFound);

            var ticket = await this.ticketService.GetLastClosedTicket(currentDsr.Number, cancellationToken)
                .ConfigureAwait(false);
            if (ticket == null)
                throw new InvalidOperationException(Messages.RecordNotFound);
            
            // With WinSpoolerPrintService this ends in NotSupportedException after the lookups
            // succeed.
            this.PrintTicketCopy(ticket);
        }

        public async Task PrintTicketCopyAsync(uint dsrNo, uint ticketNo, CancellationToken cancellationToken)
        {
            var ticket = await this.ticketService.Get(dsrNo, ticketNo, cancellationToken)
                .ConfigureAwait(false);
            if (ticket == null)
                throw new InvalidOperationException(Messages.RecordNotFound);
            
            this.PrintTicketCopy(ticket);
        }

        /// <summary>
        /// The close date is first resolved to a report number, which then selects the ticket
        /// together with ticketNo.
        /// </summary>
        public async Task PrintTicketCopyAsync(DateTime dsrCloseDate,uint ticketNo, CancellationToken cancellationToken)
        {
            var dsr = await this.dailySalesReportService.Get(dsrCloseDate, cancellationToken)
                .ConfigureAwait(false);
            if (dsr == null)
                throw new InvalidOperationException(Messages.DailySalesReportNotFound);
            
            var ticket = await this.ticketService.Get(dsr.Number, ticketNo, cancellationToken).ConfigureAwait(false);
            if (ticket == null)
                throw new InvalidOperationException(Messages.RecordNotFound);
            
            PrintTicketCopy(ticket);
        }

        private void PrintTicketCopy(Ticket ticket)
            => this.printService.PrintTicketCopy(ticket);

        private Task<DailySalesReport> GetCurrentDsrOrDefault(CancellationToken cancellationToken)
            => this.currentDsrService.GetOrDefault(cancellationToken);
        /// <summary>
        /// Returns the stored current report, or builds and saves a new one. Domestic currency, VAT
        /// rates and the open date are gathered first. Numbering continues from the last stored
        /// report: last 41 gives 42, and no report gives 1.
        /// </summary>
        private async Task<DailySalesReport> GetOrCreateCurrentDsr(CancellationToken cancellationToken)
        {
            var currentDsr = await this.GetCurrentDsrOrDefault(cancellationToken)
                .ConfigureAwait(false);
            if (currentDsr == null)
            {
                var domesticCurrencyLabel = await this.GetDomesticCurrencyLabel(cancellationToken)
                    .ConfigureAwait(false);

                var vatRates = await this.vatRateService.GetVatRates(cancellationToken)
                    .ConfigureAwait(false);

                var fiscalMemorySerialNumber = this.GetFiscalMemorySerialNumber();

                var openDate = this.currentDateProvider.GetCurrentDate();

                var lastDsr = await this.dailySalesReportService.GetLast(cancellationToken)
                    .ConfigureAwait(false);

                currentDsr = DailySalesReport.CreateEmpty(
                    number: lastDsr != null ? lastDsr.Number + 1 : 1,
                    fiscalMemorySerialNumber: fiscalMemorySerialNumber,
                    currencyLabel: domesticCurrencyLabel,
                    openDate: openDate,
                    vatRates: vatRates);
                // The instance returned by the store replaces the built one, so callers work with
                // what was saved.
                currentDsr = await this.currentDsrService.UpdateOrCreate(currentDsr, cancellationToken)
                    .ConfigureAwait(false);
            }

            return currentDsr;
        }

        /// <summary>
        /// Used both for the first save of the current report and for every later update.
        /// </summary>
        private Task<DailySalesReport> CreateOrUpdateCurrentDsr(
            DailySalesReport currentDsr,
            CancellationToken cancellationToken)
            => this.currentDsrService.UpdateOrCreate(currentDsr, cancellationToken);

        /// <summary>
        /// A missing domestic currency stops report creation with InvalidOperationException before
        /// anything is saved.
        /// </summary>
        private async Task<string> GetDomesticCurrencyLabel(CancellationToken cancellationToken)
        {
            var currency = await this.currencyRepository.GetDomestic(cancellationToken)
                .ConfigureAwait(false);

            if (currency == null)
                throw new InvalidOperationException(Messages.CannotRetrieveDomesticCurrency);

            return currency.Label;
        }

        private string GetFiscalMemorySerialNumber()
        {
            return string.Empty;
        }
    }
}
