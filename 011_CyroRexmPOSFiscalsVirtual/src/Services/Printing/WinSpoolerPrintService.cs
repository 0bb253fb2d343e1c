/*
 * Sends fiscal printouts to a Windows spooler printer. Each public method builds the matching
 * document object and hands it to Print, which renders its bytes, reads its name and passes both
 * to WinSpool.Print for the configured printer. Reports that show a current date take it from the
 * date provider at the moment of printing. Rendering, naming or spooler failures come out as
 * InvalidOperationException, and ticket copies are refused with NotSupportedException. No state is
 * kept between calls besides the three settings.
 */
using System;
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals.Virtual.Models;
using CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents;
using CyroRex.PrintSpooler;
using VatRates = CyroRex.mPOS.Fiscals.Virtual.Models.VatRates;
using DailySalesReport = CyroRex.mPOS.Fiscals.Virtual.Models.DailySalesReport;
using IntervalSalesReportType = CyroRex.mPOS.Fiscals.Virtual.Models.IntervalSalesReportType;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing
{
    internal class WinSpoolerPrintService: IPrintService
    {
        /// <summary>
        /// Printer given to the spooler on every call; it is set once and never changed.
        /// </summary>
        private readonly string printerAddress;
        private readonly ICurrentDateProvider currentDateProvider;
        /// <summary>
        /// Print options passed to every ticket document alongside that ticket's own form options.
        /// </summary>
        private readonly DocumentPrintOptions defaultDocumentPrintOptions;

        public WinSpoolerPrintService(
            string printerAddress,
            DocumentPrintOptions defaultDocumentPrintOptions,
            ICurrentDateProvider currentDateProvider)
        {
            // An empty address is rejected too, with ArgumentNullException rather than
            // ArgumentException.
            if (string.IsNullOrEmpty(printerAddress))
                throw new ArgumentNullException(nameof(printerAddress));

            this.printerAddress = printerAddress;
            this.defaultDocumentPrintOptions = defaultDocumentPrintOptions
                ?? throw new ArgumentNullException(nameof(defaultDocumentPrintOptions));

            this.currentDateProvider = currentDateProvider ?? throw new ArgumentNullException(nameof(currentDateProvider));
        }

        public void PrintDailySalesReport(DailySalesReport dailySalesReport)
        {
            var document = new DailySalesReportDocument(dailySalesReport);
            this.Print(document);
        }
        
        public void PrintCashTransfer(ICashTransfer cashTransfer)
        {
            var document = new CashTransferDocument(cashTransfer);
            this.Print(document);
        }
        
        public void PrintTicket(
            Ticket ticket,
            VatRates vatRates,
            IFiscalClosedRecordInfo recordInfo,
            TicketFormOptions formOptions)
        {
            // Ticket documents combine the service-wide defaults with the form options of this one
            // ticket.
            var document = new TicketDocument(ticket, vatRates, recordInfo, defaultDocumentPrintOptions, formOptions);
            this.Print(document);
        }

        public void PrintTicketCopy(Ticket ticket)
        {
            // Always throws, so every ticket-copy path in the fiscal service ends here with
            // NotSupportedException when this service is in use.
            throw new NotSupportedException("Printing a ticket copy is not supported.");
        }
        
        public void PrintOverviewSalesReport(DailySalesReport currentDsr)
        {
            // The date is taken now, so a report printed on another day shows that day.
            var currentDate = this.currentDateProvider.GetCurrentDate();
            var document = new OverviewSalesReportDocument(currentDsr, currentDate);
            this.Print(document);
        }
        
        public void PrintDailySalesReportCopy(DailySalesReport dailySalesReport)
        {
            var document = new DailySalesReportCopyDocument(dailySalesReport);
            this.Print(document);
        }
        
        public void PrintIntervalSalesReport(
            IntervalSalesReports intervalSalesReports,
            IntervalSalesReportType intervalSalesReportType)
        {
            var currentDate = this.currentDateProvider.GetCurrentDate();

            IDocument document;
            switch (intervalSalesReportType)
            {
                case IntervalSalesReportType.Summary:
                    document = new SummaryIntervalSalesReportDocument(intervalSalesReports, currentDate);
                    break;
                
                case IntervalSalesReportType.Detailed:
                    document = new DetailedIntervalSalesReportDocument(intervalSalesReports, currentDate);
                    break;

                // Any value besides Summary and Detailed is rejected before anything reaches the
                // printer.
                default:
                    throw new ArgumentOutOfRangeException(nameof(intervalSalesReportType));
            }

            this.Print(document);
        }
        
        public void OpenDrawer()
        {
            var document = new OpenDrawerDocument();
            this.Print(document);
        }

        public void PrintNonfiscalRecord(string text)
        {
            var document = new NonFiscalDocument(text);
            this.Print(document);
        }

        /// <summary>
        /// Renders, names, then spools the document; nothing is sent unless both earlier steps
        /// succeed.
        /// </summary>
        private void Print(IDocument document)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));

            byte[] documentBytes;
            string documentName;
            
            try
            {
                // Bytes are built before the name is read, so a rendering error is reported first
                // even if the name would also fail. The original exception is kept as the inner
                // exception.
                documentBytes = document.GetBytes();
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(
                    $"Tlačový výstup sa nepodarilo vyhotoviť: {e.Message}", e);
            }
            try
            {
                documentName = document.Name;
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Document name cannot be resolved.", e);
            }

            PrintResult result = WinSpool.Print(this.printerAddress, documentName, documentBytes);
            // Any result other than Success becomes an exception whose message carries the
            // document name, the printer and the result value.
            if (result != PrintResult.Success)
            {
                throw new InvalidOperationException($"Printing document '{documentName}' to printer '{printerAddress}' failed with error: {result}.");
            }
        }
    }
}
