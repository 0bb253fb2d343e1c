/*
 * Declares asynchronous printing of a daily sales report, its copy, an overview built from a daily
 * sales report, and interval reports. The IntervalSalesReportType argument chooses the summary or
 * detailed layout for interval reports.
 */
using System.Threading;
using System.Threading.Tasks;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Printing
{
    internal interface IPrintService
    {
        Task PrintDailySalesReportAsync(DailySalesReport dailySalesReport, CancellationToken cancellationToken);

        Task PrintOverviewSalesReportAsync(DailySalesReport currentDsr, CancellationToken cancellationToken);

        Task PrintDailySalesReportCopyAsync(DailySalesReport dailySalesReport, CancellationToken cancellationToken);

        Task PrintIntervalSalesReportAsync(IntervalSalesReports intervalSalesReports, IntervalSalesReportType intervalSalesReportType, CancellationToken cancellationToken);
    }
} 
