/*
 * Selection state for one fiscal's daily sales reports: an on/off flag, a From and To report
 * bounding the choice, and commands for current, previous and monthly picks.
 * GetSelectedDailySalesReports returns the chosen reports as a read-only collection.
 */
using CyroRex.mPOS.Core.Models;
using System.Collections.Generic;
using System.Windows.Input;

namespace CyroRex.Portos.Link.ExportModules.Sale.ViewModels
{
    public interface IDailySalesReportsSelectionItemViewModel
    {
        Fiscal Fiscal { get; }
        DailySalesReportsCollection DailySalesReports { get; }
        bool IsSelected { get; set; }
        DailySalesReport From { get; set; }
        DailySalesReport To { get; set; }

        ICommand SelectCurrentDailySalesReportCommand { get; }
        ICommand SelectPreviousDailySalesReportCommand { get; }
        ICommand SelectCurrentMonthDailySalesReportsCommand { get; }
        ICommand SelectPreviousMonthDailySalesReportsCommand { get; }

        IReadOnlyCollection<DailySalesReport> GetSelectedDailySalesReports();
        void Reset();
    }
}
