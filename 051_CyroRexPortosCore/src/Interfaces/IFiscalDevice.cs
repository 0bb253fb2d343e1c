/*
 * Asynchronous contract for a fiscal device that is also a health check and must be disposed.
 * Closing a ticket, a deposit and a withdrawal each return closed-record info. The daily sales
 * report returns fiscal info for that report. Copies, drawer opening, the other reports and
 * nonfiscal printing return no result. Each call takes a cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Interfaces
{
    public interface IFiscalDevice : IHealthCheck, IDisposable
    {
        IFiscal Fiscal { get; }

        Task<string> GetCashRegisterCodeAsync(CancellationToken cancellationToken);

        Task<IFiscalClosedRecordInfo> CloseTicketAsync(Ticket ticket, FiscalDeviceCloseTicketContext closeTicketContext,
            CancellationToken cancellationToken);

        Task<IFiscalClosedRecordInfo> MakeDepositAsync(Price amount, CancellationToken cancellationToken);

        Task<IFiscalClosedRecordInfo> MakeWithdrawalAsync(Price amount, CancellationToken cancellationToken);

        /// <summary>
        /// Takes no context, unlike PrintTicketCopyAsync, which picks the record through a
        /// RecordCopyContext.
        /// </summary>
        Task PrintLastTicketCopyAsync(CancellationToken cancellationToken);

        Task PrintTicketCopyAsync(RecordCopyContext context, CancellationToken cancellationToken);

        Task OpenCashDrawerAsync(CancellationToken cancellationToken);

        Task<IDailySalesReportFiscalInfoContext> DoDailySalesReportAsync(CancellationToken cancellationToken);

        Task DoOverviewSalesReportAsync(CancellationToken cancellationToken);

        Task DoIntervalSalesReportAsync(IntervalSalesReportContext context, CancellationToken cancellationToken);

        Task PrintDailySalesReportCopyAsync(DailySalesReportCopyContext context, CancellationToken cancellationToken);

        Task PrintLastDailySalesReportCopyAsync(CancellationToken cancellationToken);

        Task PrintNonfiscalRecordAsync(string text, CancellationToken cancellationToken);
    }
}
