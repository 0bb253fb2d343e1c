/*
 * Asynchronous contract for a fiscal device that closes tickets, records cash deposits and
 * withdrawals, prints copies of tickets and daily sales reports, opens the cash drawer, runs sales
 * reports and prints nonfiscal text. CloseTicketAsync, MakeDepositAsync and MakeWithdrawalAsync
 * return an IFiscalClosedRecordInfo. DoDailySalesReportAsync returns a fiscal info context, and
 * the other calls complete without a result. Every call takes a CancellationToken, and the
 * interface extends IDisposable, so whoever holds a device must dispose it when done.
 */
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces
{
    public interface IFiscalDevice : IDisposable
    {
        Task<string> GetCashRegisterCodeAsync(CancellationToken cancellationToken);

        Task<IFiscalClosedRecordInfo> CloseTicketAsync(Ticket ticket, FiscalDeviceCloseTicketContext closeTicketContext, CancellationToken cancellationToken);
        Task<IFiscalClosedRecordInfo> MakeDepositAsync(Money amount, CancellationToken cancellationToken);
        Task<IFiscalClosedRecordInfo> MakeWithdrawalAsync(Money amount, CancellationToken cancellationToken);

        Task PrintLastTicketCopyAsync(CancellationToken cancellationToken);
        /// <summary>
        /// A ticket copy is addressed in one of two ways: by daily sales report number plus ticket
        /// number, or by the report's close date plus ticket number.
        /// </summary>
        Task PrintTicketCopyAsync(uint dsrNo, uint ticketNo, CancellationToken cancellationToken);
        Task PrintTicketCopyAsync(DateTime dsrCloseDate, uint ticketNo, CancellationToken cancellationToken);

        Task OpenCashDrawerAsync(CancellationToken cancellationToken);

        Task<IDailySalesReportFiscalInfoContext> DoDailySalesReportAsync(CancellationToken cancellationToken);

        Task DoOverviewSalesReportAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Summary and detailed interval reports each come in two forms, a range given as two uint
        /// values or a range given as two DateTime values.
        /// </summary>
        Task DoSummaryIntervalSalesReportAsync(uint from, uint to, CancellationToken cancellationToken);
        Task DoSummaryIntervalSalesReportAsync(DateTime from, DateTime to, CancellationToken cancellationToken);

        Task DoDetailedIntervalSalesReportAsync(uint from, uint to, CancellationToken cancellationToken);
        Task DoDetailedIntervalSalesReportAsync(DateTime from, DateTime to, CancellationToken cancellationToken);

        Task PrintNonfiscalRecordAsync(string text, CancellationToken cancellationToken);

        /// <summary>
        /// A daily sales report copy can be chosen by number or by close date, and
        /// PrintLastDailySalesReportCopyAsync needs neither.
        /// </summary>
        Task PrintDailySalesReportCopyAsync(uint dsrNo, CancellationToken cancellationToken);
        Task PrintDailySalesReportCopyAsync(DateTime dsrCloseDate, CancellationToken cancellationToken);
        Task PrintLastDailySalesReportCopyAsync(CancellationToken cancellationToken);
    }
}
