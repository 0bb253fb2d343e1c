/*
 * Print service whose every operation returns at once, with no output and no checks. No document
 * is built and no printer is contacted. In place of WinSpoolerPrintService, the fiscal service's
 * flow runs the same, and calls the spooler service rejects, such as ticket copies, finish
 * silently. Nothing here throws, even on null arguments.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals.Virtual.Models;
using DailySalesReport = CyroRex.mPOS.Fiscals.Virtual.Models.DailySalesReport;
using VatRates = CyroRex.mPOS.Fiscals.Virtual.Models.VatRates;
using IntervalSalesReportType = CyroRex.mPOS.Fiscals.Virtual.Models.IntervalSalesReportType;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing
{
    internal class NoOpPrintService: IPrintService
    {
        public void OpenDrawer()
        {
        }

        public void PrintCashTransfer(ICashTransfer cashTransfer)
        {
        }

        public void PrintDailySalesReport(IDailySalesReportFiscalInfoContext context)
        {
        }

        public void PrintDailySalesReport(DailySalesReport dailySalesReport)
        {
        }

        public void PrintDailySalesReportCopy(DailySalesReport dailySalesReport)
        {
        }

        public void PrintIntervalSalesReport(
            IntervalSalesReports intervalSalesReports,
            IntervalSalesReportType intervalSalesReportType)
        {
        }

        public void PrintNonfiscalRecord(string text)
        {
        }

        public void PrintOverviewSalesReport(DailySalesReport currentDsr)
        {
        }

        public void PrintTicket(
            Ticket ticket,
            VatRates vatRates,
            IFiscalClosedRecordInfo recordInfo,
            TicketFormOptions formOptions)
        {
        }

        /// <summary>
        /// Unlike the spooler service, a ticket copy request succeeds here and prints nothing.
        /// </summary>
        public void PrintTicketCopy(Ticket ticket)
        {
        }
    }
}
