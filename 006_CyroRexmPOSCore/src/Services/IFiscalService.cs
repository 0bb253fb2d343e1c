/*
 * Declares the operations on Fiscal records for a PortosPrincipal. It covers listing, counting,
 * lookup by name, create, upsert and delete, plus device actions: opening the drawer, recording a
 * cash transfer, and printing record copies, interval and daily sales reports and nonfiscal
 * records. Every member takes the caller as its first argument, so an implementation can scope
 * each call to that user. Listing comes in three shapes: a composable IQueryable, an awaited
 * array, and an IQueryResult driven by a FiscalQuery.
 */
using AutoMapper;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;


namespace CyroRex.mPOS.Core.Services {
    public interface IFiscalService {
        /// <summary>
        /// Returns an IQueryable instead of fetched data, so the caller composes and runs the
        /// query. It is the only member here without a CancellationToken.
        /// </summary>
        System.Linq.IQueryable<CyroRex.mPOS.Core.Models.Fiscal> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.Fiscal[]> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.Data.Querying.IQueryResult<CyroRex.mPOS.Core.Models.Fiscal>> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, FiscalQuery query, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// The filtered count takes a FiscalQueryFilter, which is a separate type from the
        /// FiscalQuery accepted by the querying GetAll overload.
        /// </summary>
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, FiscalQueryFilter filter, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<Fiscal> GetByName(PortosPrincipal user, string fiscalName, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<Fiscal> Create(PortosPrincipal user, Fiscal fiscal, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<Fiscal> UpdateOrCreate(PortosPrincipal user, Fiscal fiscal, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<Fiscal> DeleteByName(PortosPrincipal user, string fiscalName, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task OpenDrawer(PortosPrincipal user, string fiscalName, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// The drawer, print and nonfiscal operations return a bare Task. CreateCashTransfer and
        /// DoDailySalesReport are the only device actions that hand back a DailySalesReport.
        /// </summary>
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.DailySalesReport> CreateCashTransfer(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, string fiscalName, CyroRex.mPOS.Core.Models.CashTransfer cashTransfer, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task PrintRecordCopy(PortosPrincipal user, string fiscalName, RecordCopyContext context,System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// Record copies and daily report copies each come as a pair. One variant takes a context
        /// to choose what to print, and the Last variant takes only the fiscal name.
        /// </summary>
        System.Threading.Tasks.Task PrintLastRecordCopy(PortosPrincipal user, string fiscalName, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task PrintOverviewSalesReport(PortosPrincipal user, string fiscalName, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// The summary and detailed interval reports take the same IntervalSalesReportContext type,
        /// so one context value can be passed to either.
        /// </summary>
        System.Threading.Tasks.Task PrintSummaryIntervalSalesReport(PortosPrincipal user, string fiscalName, IntervalSalesReportContext context, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task PrintDetailedIntervalSalesReport(PortosPrincipal user, string fiscalName, IntervalSalesReportContext context, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<DailySalesReport> DoDailySalesReport(PortosPrincipal user, string fiscalName, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task PrintDailySalesReportCopy(PortosPrincipal user, string fiscalName, DailySalesReportCopyContext context, CancellationToken cancellationToken);        
        System.Threading.Tasks.Task PrintLastDailySalesReportCopy(PortosPrincipal user, string fiscalName, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task PrintNonfiscalRecord(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, string fiscalName, CyroRex.mPOS.Core.Models.NonfiscalRecordContext nonFiscalRecord, System.Threading.CancellationToken cancellationToken);        
    }
}
