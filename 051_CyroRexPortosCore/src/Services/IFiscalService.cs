/*
 * Defines fiscal unit management on behalf of a PortosPrincipal, with each unit addressed by name.
 * Besides the usual list, count and CRUD calls, it drives actions on the named unit: opening the
 * drawer, recording cash transfers, printing record copies, sales reports and nonfiscal records,
 * and running the daily sales report. Each action takes the fiscal name, plus a context object
 * where extra input is needed.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Services
{
    public interface IFiscalService
    {
        IQueryable<Fiscal> GetAll(PortosPrincipal user);

        Task<Fiscal[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);

        Task<IQueryResult<Fiscal>> GetAll(PortosPrincipal user, FiscalQuery query, CancellationToken cancellationToken);

        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);

        Task<long> Count(PortosPrincipal user, FiscalQueryFilter filter, CancellationToken cancellationToken);

        Task<Fiscal> GetByName(PortosPrincipal user, String fiscalName, CancellationToken cancellationToken);

        Task<Fiscal> Create(PortosPrincipal user, Fiscal fiscal, CancellationToken cancellationToken);

        Task<Fiscal> UpdateOrCreate(PortosPrincipal user, Fiscal fiscal, CancellationToken cancellationToken);

        Task<Fiscal> DeleteByName(PortosPrincipal user, String fiscalName, CancellationToken cancellationToken);

        /// <summary>
        /// Returns a bare Task, so completion carries no data.
        /// </summary>
        Task OpenDrawer(PortosPrincipal user, String fiscalName, CancellationToken cancellationToken);

        /// <summary>
        /// Returns a DailySalesReport after the cash transfer, not the transfer itself.
        /// </summary>
        Task<DailySalesReport> CreateCashTransfer(PortosPrincipal user, String fiscalName, CashTransfer cashTransfer, CancellationToken cancellationToken);

        Task PrintRecordCopy(PortosPrincipal user, String fiscalName, RecordCopyContext context, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike PrintRecordCopy, this needs no context object.
        /// </summary>
        Task PrintLastRecordCopy(PortosPrincipal user, String fiscalName, CancellationToken cancellationToken);

        Task PrintOverviewSalesReport(PortosPrincipal user, String fiscalName, CancellationToken cancellationToken);

        Task PrintIntervalSalesReport(PortosPrincipal user, String fiscalName, IntervalSalesReportContext context, CancellationToken cancellationToken);

        /// <summary>
        /// Takes only the fiscal name and returns a DailySalesReport, the same type that
        /// IDailySalesReportService stores and CloseManually returns.
        /// </summary>
        Task<DailySalesReport> DoDailySalesReport(PortosPrincipal user, String fiscalName, CancellationToken cancellationToken);

        Task PrintDailySalesReportCopy(PortosPrincipal user, String fiscalName, DailySalesReportCopyContext context, CancellationToken cancellationToken);

        Task PrintLastDailySalesReportCopy(PortosPrincipal user, String fiscalName, CancellationToken cancellationToken);

        Task PrintNonfiscalRecord(PortosPrincipal user, String fiscalName, NonfiscalRecordContext nonFiscalRecord, CancellationToken cancellationToken);
    }
}
