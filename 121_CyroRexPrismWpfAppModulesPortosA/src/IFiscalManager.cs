/*
 * Asynchronous contract for fiscals addressed by name. It lists all, filtered or active fiscals,
 * and issues operations to one of them: opening the drawer, cash transfers, record copies, sales
 * reports and nonfiscal records.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IFiscalManager
    {
        Task<IReadOnlyList<Fiscal>> GetAllAsync(CancellationToken cancellationToken);

        Task<IReadOnlyList<Fiscal>> GetAllAsync(FiscalQuery query, CancellationToken cancellationToken);

        Task<IReadOnlyList<Fiscal>> GetAllActiveAsync(CancellationToken token);

        Task<Fiscal> GetAsync(string fiscalName, CancellationToken token);

        /// <summary>
        /// These operation names have no Async suffix, yet they still return Task and should be
        /// awaited.
        /// </summary>
        Task OpenDrawer(string fiscalName, CancellationToken token);

        /// <summary>
        /// Returns a DailySalesReport, as PrintDailySalesReport does, while the other print calls
        /// return a plain Task.
        /// </summary>
        Task<DailySalesReport> DoCashTransfer(string fiscalName, CashTransfer cashTransfer, CancellationToken token);

        /// <summary>
        /// Takes a context argument, whereas PrintLastRecordCopy below takes only the fiscal name.
        /// </summary>
        Task PrintRecordCopy(string fiscalName, RecordCopyContext context, CancellationToken token);

        Task PrintLastRecordCopy(string fiscalName, CancellationToken token);

        Task PrintOverviewSalesReport(string fiscalName, CancellationToken token);

        Task PrintIntervalSalesReport(string fiscalName, IntervalSalesReportContext context, CancellationToken token);

        Task<DailySalesReport> PrintDailySalesReport(string fiscalName, CancellationToken token);

        /// <summary>
        /// Takes a context argument, unlike PrintLastDailySalesReportCopy below, which needs only
        /// the fiscal name.
        /// </summary>
        Task PrintDailySalesReportCopy(string fiscalName, DailySalesReportCopyContext context, CancellationToken token);

        Task PrintLastDailySalesReportCopy(string fiscalName, CancellationToken token);

        Task PrintNonfiscalRecord(string fiscalName, NonfiscalRecordContext nonfiscalRecord, CancellationToken token);
    }
}
