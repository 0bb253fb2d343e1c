/*
 * Per-fiscal selection of a contiguous span of daily sales reports. The four commands set From and
 * To from the collection's precomputed picks. GetSelectedDailySalesReports then walks the ordered
 * collection from From through To inclusive. A selection yields reports only while IsSelected is
 * true.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.Common.ViewModels;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace CyroRex.Portos.Link.ExportModules.Sale.ViewModels
{
    internal class DailySalesReportsSelectionItemViewModel : ViewModelBase, IDailySalesReportsSelectionItemViewModel
    {
        private bool isSelected;
        private DailySalesReport from;
        private DailySalesReport to;

        public DailySalesReportsSelectionItemViewModel(Fiscal fiscal, DailySalesReportsCollection dailySalesReports)
        {
            Fiscal = fiscal ?? throw new ArgumentNullException(nameof(fiscal));
            DailySalesReports = dailySalesReports ?? throw new ArgumentNullException(nameof(dailySalesReports));

            SelectCurrentDailySalesReportCommand = new DelegateCommand(OnSelectCurrentDsr);
            SelectPreviousDailySalesReportCommand = new DelegateCommand(OnSelectPreviousDsr);
            SelectCurrentMonthDailySalesReportsCommand = new DelegateCommand(OnSelectCurrentMonthDsrs);
            SelectPreviousMonthDailySalesReportsCommand = new DelegateCommand(OnSelectPreviousMonthDsrs);
        }

        public Fiscal Fiscal { get; }

        public DailySalesReportsCollection DailySalesReports { get; }

        public bool IsSelected
        {
            get => isSelected;
            set => SetValue(ref isSelected, value);
        }

        public DailySalesReport From
        {
            get => from;
            set => SetValue(ref from, value);
        }

        public DailySalesReport To
        {
            get => to;
            set => SetValue(ref to, value);
        }

        public ICommand SelectCurrentDailySalesReportCommand { get; }

        public ICommand SelectPreviousDailySalesReportCommand { get; }

        public ICommand SelectCurrentMonthDailySalesReportsCommand { get; }

        public ICommand SelectPreviousMonthDailySalesReportsCommand { get; }

        /// <summary>
        /// The chained assignment sets To and From to the same report, so exactly that one report
        /// is selected.
        /// </summary>
        private void OnSelectCurrentDsr() => From = To = DailySalesReports.CurrentDailySalesReport;

        private void OnSelectPreviousDsr() => From = To = DailySalesReports.PreviousDailySalesReport;

        private void OnSelectCurrentMonthDsrs()
        {
            // With no closed report in the month, both bounds become null, which
            // GetSelectedDailySalesReports treats as nothing selected.
            From = DailySalesReports.CurrentMonth?.From;
            To = DailySalesReports.CurrentMonth?.To;
        }

        private void OnSelectPreviousMonthDsrs()
        {
            From = DailySalesReports.PreviousMonth?.From;
            To = DailySalesReports.PreviousMonth?.To;
        }

        public IReadOnlyCollection<DailySalesReport> GetSelectedDailySalesReports()
        {
            // With only one bound set, the span is open-ended on the other side.
            if (!IsSelected || (From is null && To is null))
            {
                // Nothing is selected
                return Array.Empty<DailySalesReport>();
            }

            IEnumerable<DailySalesReport> query = DailySalesReports;

            if (From != null)
            {
                // If From is not in the collection, everything is skipped and the result is empty.
                query = query.SkipWhile(i => i != From);
            }

            if (To != null)
            {
                var reachedTo = false;
                // The item equal to To is still taken, because take is read before reachedTo
                // flips; the next item stops the walk. Example: A, B, C, D with From = B and To =
                // C yields B, C. If To is missing or precedes From, every report from From to the
                // end is returned.
                query = query.TakeWhile(i =>
                {
                    var take = !reachedTo;
                    reachedTo |= i == To;
                    return take;
                });
            }

            return query.ToList();
        }

        public void Reset()
        {
            // Clears only the range. IsSelected keeps its value.
            From = To = null;
        }
    }
}
