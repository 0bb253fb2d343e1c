/*
 * Declares the synchronous print operations of the virtual fiscal device. These cover cash
 * transfers, tickets printed with VAT rates, closing record info and form options, daily, overview
 * and interval sales reports, report and ticket copies, free non-fiscal text and opening the
 * drawer. The using aliases make DailySalesReport, VatRates and IntervalSalesReportType resolve to
 * the Virtual.Models types even though Core.Models is also imported.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals.Virtual.Models;
using DailySalesReport = CyroRex.mPOS.Fiscals.Virtual.Models.DailySalesReport;
using VatRates = CyroRex.mPOS.Fiscals.Virtual.Models.VatRates;
using IntervalSalesReportType = CyroRex.mPOS.Fiscals.Virtual.Models.IntervalSalesReportType;

namespace CyroRex.mPOS.Fiscals.Virtual.Services
{
    internal interface IPrintService
    {
        void PrintCashTransfer(ICashTransfer cashTransfer);
        /// <summary>
        /// A ticket needs its VAT rates and the record info of its closing to be printed, so both
        /// must be available before this call.
        /// </summary>
        void PrintTicket(Ticket ticket, VatRates vatRates, IFiscalClosedRecordInfo recordInfo, TicketFormOptions formOptions);
        void PrintDailySalesReport(DailySalesReport dailySalesReport);
        void PrintOverviewSalesReport(DailySalesReport currentDsr);
        void PrintDailySalesReportCopy(DailySalesReport dailySalesReport);
        void PrintIntervalSalesReport(IntervalSalesReports intervalSalesReports, IntervalSalesReportType intervalSalesReportType);
        void OpenDrawer();
        void PrintNonfiscalRecord(string text);
        void PrintTicketCopy(Ticket ticket);
    }
}
