/*
 * Entry point for printing reports. Each public method builds the document type for its request,
 * reading the current date from the provider where the layout shows it. PrintAsync renders that
 * document to text and sends it through the client as a non-fiscal record with header, for the
 * configured cash register code. Documents are built fresh per call; only the three injected
 * dependencies are kept between calls.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Printing
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using mPOS.API.Modules.Fiscals.PortosGarlelia.Client;
    using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
    using mPOS.API.Modules.Fiscals.PortosGarlelia.Printing.Documents;
    using mPOS.API.Modules.Fiscals.PortosGarlelia.Providers;
    using WellaLio.Core.Data;

    internal class PrintService : IPrintService
    {
        private readonly IEKasaClient client;
        private readonly ICurrentDateProvider currentDateProvider;
        private readonly ORPCode cashRegisterCode;

        public PrintService(IEKasaClient client, ORPCode cashRegisterCode, ICurrentDateProvider currentDateProvider)
        {
            this.client = client ?? throw new ArgumentNullException(nameof(client));
            this.cashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
            this.currentDateProvider = currentDateProvider ?? throw new ArgumentNullException(nameof(currentDateProvider));
        }

        public Task PrintDailySalesReportAsync(DailySalesReport dailySalesReport, CancellationToken cancellationToken)
        {
            // Construction throws right away for a null report; a report without CloseDate fails
            // later, inside rendering.
            var document = new DailySalesReportDocument(dailySalesReport);
            return this.PrintAsync(document, cancellationToken);
        }

        public Task PrintDailySalesReportCopyAsync(DailySalesReport dailySalesReport, CancellationToken cancellationToken)
        {
            var document = new DailySalesReportCopyDocument(dailySalesReport);
            return this.PrintAsync(document, cancellationToken);
        }

        public Task PrintIntervalSalesReportAsync(IntervalSalesReports intervalSalesReports, IntervalSalesReportType intervalSalesReportType, CancellationToken cancellationToken)
        {
            // Read once per call, so the printed current date is the moment this request is
            // handled.
            var currentDate = this.currentDateProvider.GetCurrentDate();

            // Only Summary and Detailed are accepted; any other value throws
            // ArgumentOutOfRangeException before anything is rendered or sent.
            IDocument document = intervalSalesReportType switch
            {
                IntervalSalesReportType.Summary => new SummaryIntervalSalesReportDocument(intervalSalesReports, currentDate),
                IntervalSalesReportType.Detailed => new DetailedIntervalSalesReportDocument(intervalSalesReports, currentDate),
                _ => throw new ArgumentOutOfRangeException(nameof(intervalSalesReportType)),
            };

            return this.PrintAsync(document, cancellationToken);
        }

        public Task PrintOverviewSalesReportAsync(DailySalesReport currentDsr, CancellationToken cancellationToken)
        {
            var currentDate = this.currentDateProvider.GetCurrentDate();
            // A closed report makes the constructor throw ArgumentException here, outside
            // PrintAsync, so that error is not wrapped.
            var document = new OverviewSalesReportDocument(currentDsr, currentDate);
            return this.PrintAsync(document, cancellationToken);
        }

        /// <summary>
        /// Not async: argument and rendering errors are thrown straight to the caller rather than
        /// carried in the returned Task, whose only source is the client call.
        /// </summary>
        private Task PrintAsync(IDocument document, CancellationToken cancellationToken)
        {
            if (document is null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            string output;
            // Any rendering failure, such as a missing CloseDate, is rethrown as
            // InvalidOperationException with the original as the inner exception, and the client
            // is never called.
            try
            {
                output = document.GetPrintOutput();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Document print output cannot be resolved.", ex);
            }

            return this.client.PrintNonfiscalRecordWithHeaderAsync(this.cashRegisterCode, output, cancellationToken);
        }
    }
}
