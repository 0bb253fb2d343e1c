/*
 * Aggregates per-fiscal selection items, whose set is changed through AddItem and RemoveItem. The
 * SelectAll commands mirror each item's own commands, and GetSelectedDailySalesReports returns a
 * plain sequence rather than the items' read-only collections.
 */
using CyroRex.mPOS.Core.Models;
using System.Collections.Generic;
using System.Windows.Input;

namespace CyroRex.Portos.Link.ExportModules.Sale.ViewModels
{
    public interface IDailySalesReportsSelectionViewModel
    {
        IReadOnlyCollection<IDailySalesReportsSelectionItemViewModel> Items { get; }

        ICommand SelectAllCurrentDailySalesReportsCommand { get; }
        ICommand SelectAllPreviousDailySalesReportsCommand { get; }
        ICommand SelectAllCurrentMonthDailySalesReportsCommand { get; }
        ICommand SelectAllPreviousMonthDailySalesReportsCommand { get; }

        void Reset();
        IEnumerable<DailySalesReport> GetSelectedDailySalesReports();

        void AddItem(IDailySalesReportsSelectionItemViewModel item);
        void RemoveItem(IDailySalesReportsSelectionItemViewModel item);
    }
}
