using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Math;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals.Virtual.Models;
using IntervalSalesReportType = CyroRex.mPOS.Fiscals.Virtual.Models.IntervalSalesReportType;

namespace CyroRex.mPOS.Fiscals.Virtual
{
    /// <summary>
    /// Provide FDM implementation using the virtual fiscal. This emulated fiscals data are persisted and also can be printed to a local or network printer.
    /// </summary>
    /// <remarks>
    /// This device SHOULD NOT be disposed since it is used multiple times.
    /// </remarks>
    internal class VirtualFiscalDevice : IFiscalDevice, IDisposable
    {
        /// <summary>
        /// All device operations delegate to this service, which holds the persisted fiscal state
        /// and the printing; this class adds no logic of its own.
        /// </summary>
        private readonly Services.IVirtualFiscalService fiscalService;

        public VirtualFiscalDevice(Services.IVirtualFiscalService fiscalService)
        {
            // A device without a fiscal service could do nothing, so construction fails
            // immediately instead of on first use.
            this.fiscalService = fiscalService ?? throw new System.ArgumentNullException(nameof(fiscalService));
        }

        /// <summary>
        /// Gets the cash register code.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The cash register code for fiscal device referenced by the provided Device information object.
        /// </returns>
        public Task<string> GetCashRegisterCodeAsync(CancellationToken cancellationToken)
        {
            // The code is read synchronously, and FromResult wraps it so the interface can stay
            // asynchronous without starting a thread.
            return Task.FromResult(fiscalService.GetCashRegisterCode());
        }

        /// <summary>
        /// Closes the fiscal ticket.
        /// </summary>
        /// <param name="ticket">The ticket to close.</param>
        /// <param name="context">The context.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A result of the fiscal ticket close operation contains information for the closed fiscal receipt.
        /// </returns>
        public Task<IFiscalClosedRecordInfo> CloseTicketAsync(Ticket ticket, FiscalDeviceCloseTicketContext context, CancellationToken cancellationToken)
        {
            return fiscalService.CloseTicketAsync(ticket, context, cancellationToken);
        }

        /// <summary>
        /// Makes the deposit operation.
        /// </summary>
        /// <param name="amount">The amount to deposit.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A result of the deposit operation contains information about the operation printed to the virtual fiscal receipt.
        /// </returns>
        public Task<IFiscalClosedRecordInfo> MakeDepositAsync(Money amount, CancellationToken cancellationToken)
        {
            return fiscalService.MakeDepositAsync(amount, cancellationToken);
        }

        /// <summary>
        /// Makes the withdrawal operation.
        /// </summary>
        /// <param name="amount">The amount to withdrawn.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A result of the withdrawal operation contains information about the operation printed to the virtual fiscal receipt.
        /// </returns>
        public Task<IFiscalClosedRecordInfo> MakeWithdrawalAsync(Money amount, CancellationToken cancellationToken)
        {
            // The service method is spelled MakeWithDrawalAsync, with a capital D, unlike this
            // interface member.
            return fiscalService.MakeWithDrawalAsync(amount, cancellationToken);
        }

        /// <summary>
        /// Does the daily sales report.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        public Task<IDailySalesReportFiscalInfoContext> DoDailySalesReportAsync(CancellationToken cancellationToken)
        {
            return fiscalService.DoDailySalesReportAsync(cancellationToken);
        }

        /// <summary>
        /// Opens the cash drawer.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        public Task OpenCashDrawerAsync(CancellationToken cancellationToken)
        {
            // Opening the drawer is synchronous in the service, so it runs on the thread pool. The
            // cancellation token is not passed in, so it cannot stop the call once it has started.
            return Task.Run(() => fiscalService.OpenCashDrawer());
        }

        /// <summary>
        /// Does the overview sales report.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        public Task DoOverviewSalesReportAsync(CancellationToken cancellationToken)
        {
            return fiscalService.PrintOverviewSalesReportAsync(cancellationToken);
        }

        /// <summary>
        /// Does the summary interval sales report.
        /// </summary>
        /// <param name="from">The from number.</param>
        /// <param name="to">The to number.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public Task DoSummaryIntervalSalesReportAsync(uint from, uint to, CancellationToken cancellationToken)
        {
            // A numeric interval selects daily sales reports by their number, both ends included.
            return fiscalService.PrintIntervalSalesReportAsync(new NumericInterval(from, to), IntervalSalesReportType.Summary, cancellationToken);
        }

        /// <summary>
        /// Does the summary interval sales report.
        /// </summary>
        /// <param name="from">The from date time.</param>
        /// <param name="to">The to date time.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public Task DoSummaryIntervalSalesReportAsync(DateTime from, DateTime to, CancellationToken cancellationToken)
        {
            // A date interval selects reports by close date, both ends included, compared against
            // the exact times given.
            return fiscalService.PrintIntervalSalesReportAsync(new DateTimeInterval(from, to), IntervalSalesReportType.Summary, cancellationToken);
        }

        /// <summary>
        /// Does the detailed interval sales report.
        /// </summary>
        /// <param name="from">The from number.</param>
        /// <param name="to">The to number.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public Task DoDetailedIntervalSalesReportAsync(uint from, uint to, CancellationToken cancellationToken)
        {
            return fiscalService.PrintIntervalSalesReportAsync(new NumericInterval(from, to), IntervalSalesReportType.Detailed, cancellationToken);
        }

        /// <summary>
        /// Does the detailed sales report.
        /// </summary>
        /// <param name="from">The from date time.</param>
        /// <param name="to">The to  date time.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public Task DoDetailedIntervalSalesReportAsync(DateTime from, DateTime to, CancellationToken cancellationToken)
        {
            return fiscalService.PrintIntervalSalesReportAsync(new DateTimeInterval(from, to), IntervalSalesReportType.Detailed, cancellationToken);
        }

        /// <summary>
        /// Prints the non-fiscal record.
        /// </summary>
        /// <param name="text">The text to print.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public Task PrintNonfiscalRecordAsync(string text, CancellationToken cancellationToken)
        {
            // Printing a non-fiscal record is synchronous in the service and runs on the thread
            // pool; the token is ignored here.
            return Task.Run(() => fiscalService.PrintNonfiscalRecord(text));
        }

        /// <summary>
        /// Prints the Daily sales report copy.
        /// </summary>
        /// <param name="dsrNo">The daily sales report number.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The task so you can await the operation.
        /// </returns>
        public Task PrintDailySalesReportCopyAsync(uint dsrNo, CancellationToken cancellationToken)
        {
            return fiscalService.PrintDailySalesReportCopyAsync(dsrNo, cancellationToken);
        }

        /// <summary>
        /// Prints the Daily sales report copy.
        /// </summary>
        /// <param name="dsrCloseDate">The daily sales report close date.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The task so you can await the operation.
        /// </returns>
        public Task PrintDailySalesReportCopyAsync(DateTime dsrCloseDate, CancellationToken cancellationToken)
        {
            return fiscalService.PrintDailySalesReportCopyAsync(dsrCloseDate, cancellationToken);
        }

        /// <summary>
        /// Prints the last Daily sales report copy.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The task so you can await the operation.
        /// </returns>
        public Task PrintLastDailySalesReportCopyAsync(CancellationToken cancellationToken)
        {
            return fiscalService.PrintLastDailySalesReportCopyAsync(cancellationToken);
        }

        /// <summary>
        /// Prints the Ticket copy.
        /// </summary>
        /// <param name="dsrNo">The daily sales report number.</param>
        /// <param name="ticketNo">The ticket number.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The task so you can await the operation.
        /// </returns>
        public Task PrintTicketCopyAsync(uint dsrNo, uint ticketNo, CancellationToken cancellationToken)
        {
            return fiscalService.PrintTicketCopyAsync(dsrNo, ticketNo, cancellationToken);
        }

        /// <summary>
        /// Finds the ticket by the date of its daily sales report rather than by the report number.
        /// </summary>
        public Task PrintTicketCopyAsync(DateTime dsrDate, uint ticketNo, CancellationToken cancellationToken)
        {
            return fiscalService.PrintTicketCopyAsync(dsrDate, ticketNo, cancellationToken);
        }

        public Task PrintLastTicketCopyAsync(CancellationToken cancellationToken)
        {
            return fiscalService.PrintLastTicketCopyAsync(cancellationToken);
        }

        /// <summary>
        /// Empty on purpose, because the same device instance is reused across operations and
        /// disposing it must not release the shared service.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
