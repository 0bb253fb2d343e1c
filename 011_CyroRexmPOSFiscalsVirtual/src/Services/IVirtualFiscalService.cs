/*
 * Declares the operations of a virtual fiscal device behind one service. Closing a ticket,
 * deposits, withdrawals and the daily sales report return fiscal record info asynchronously.
 * Opening the drawer, printing reports and non-fiscal text, and printing copies return a bare task
 * or nothing. Copies are addressed by report number, by report close date or as the last one, and
 * tickets by report plus ticket number.
 */
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals.Virtual.Models;
using CyroRex.Math;
using System.Threading;
using System.Threading.Tasks;
using IntervalSalesReportType = CyroRex.mPOS.Fiscals.Virtual.Models.IntervalSalesReportType;

namespace CyroRex.mPOS.Fiscals.Virtual.Services
{
    internal interface IVirtualFiscalService
    {
        string GetCashRegisterCode();

        /// <summary>
        /// The close context travels with the ticket, and the result describes the closed fiscal
        /// record.
        /// </summary>
        Task<IFiscalClosedRecordInfo> CloseTicketAsync(Ticket ticket, FiscalDeviceCloseTicketContext context, CancellationToken cancellationToken);
        /// <summary>
        /// Deposits and withdrawals take only a Money amount, because the direction is chosen by
        /// which method is called.
        /// </summary>
        Task<IFiscalClosedRecordInfo> MakeDepositAsync(Money amount, CancellationToken cancellationToken);
        Task<IFiscalClosedRecordInfo> MakeWithDrawalAsync(Money amount, CancellationToken cancellationToken);
        /// <summary>
        /// Returns a daily-report-specific context rather than the plain closed record info that
        /// the other fiscal operations return.
        /// </summary>
        Task<IDailySalesReportFiscalInfoContext> DoDailySalesReportAsync(CancellationToken cancellationToken);

        void OpenCashDrawer();

        Task PrintOverviewSalesReportAsync(CancellationToken cancellationToken);
        /// <summary>
        /// The interval overloads take numeric or date-time bounds, together with the Summary or
        /// Detailed report type.
        /// </summary>
        Task PrintIntervalSalesReportAsync(NumericInterval interval, IntervalSalesReportType type, CancellationToken cancellationToken);
        Task PrintIntervalSalesReportAsync(DateTimeInterval interval, IntervalSalesReportType type, CancellationToken cancellationToken);
        void PrintNonfiscalRecord(string text);
        Task PrintDailySalesReportCopyAsync(uint dsrNo, CancellationToken cancellationToken);
        Task PrintDailySalesReportCopyAsync(System.DateTime dsrCloseDate, CancellationToken cancellationToken);
        Task PrintLastDailySalesReportCopyAsync(CancellationToken cancellationToken);
        Task PrintLastTicketCopyAsync(CancellationToken cancellationToken);
        Task PrintTicketCopyAsync(uint dsrNo, uint ticketNo, CancellationToken cancellationToken);
        /// <summary>
        /// Finds the report by its close date instead of its number, then finds the ticket by its
        /// number within that report.
        /// </summary>
        Task PrintTicketCopyAsync(System.DateTime dsrCloseDate, uint ticketNo, CancellationToken cancellationToken);
    }
}
