/*
 * Supplies a report selector with four items, each a fresh selection item with the same fixed
 * fiscal and reports. Its four command properties stay null unless assigned.
 */
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace CyroRex.Portos.Link.ExportModules.Sale.ViewModels.Mocks
{
    public class DailySalesReportsSelectionViewModelMock : IDailySalesReportsSelectionViewModel
    {
        public DailySalesReportsSelectionViewModelMock()
        {
            Items = new List<IDailySalesReportsSelectionItemViewModel>
            {
                new DailySalesReportsSelectionItemViewModelMock(),
                new DailySalesReportsSelectionItemViewModelMock(),
                new DailySalesReportsSelectionItemViewModelMock(),
                new DailySalesReportsSelectionItemViewModelMock(),
            };
        }

        public IReadOnlyCollection<IDailySalesReportsSelectionItemViewModel> Items { get; }

        public ICommand SelectAllCurrentDailySalesReportsCommand { get; set; }

        public ICommand SelectAllPreviousDailySalesReportsCommand { get; set; }

        public ICommand SelectAllCurrentMonthDailySalesReportsCommand { get; set; }

        public ICommand SelectAllPreviousMonthDailySalesReportsCommand { get; set; }

        /// <summary>
        /// AddItem, RemoveItem and Reset have empty bodies, so none of them changes the four
        /// entries set in the constructor.
        /// </summary>
        public void AddItem(IDailySalesReportsSelectionItemViewModel item)
        { }

        public void RemoveItem(IDailySalesReportsSelectionItemViewModel item)
        { }

        public void Reset()
        {
        }

        public IEnumerable<DailySalesReport> GetSelectedDailySalesReports()
        {
            // Asking for the selected reports throws NotSupportedException on every call, so
            // callers cannot read a selection from this type.
            throw new NotSupportedException();
        }
    }
}
