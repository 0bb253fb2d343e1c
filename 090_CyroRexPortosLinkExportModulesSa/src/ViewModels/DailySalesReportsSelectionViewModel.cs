/*
 * Holds the per-fiscal selection items and wires each item's four commands into Prism composite
 * commands. One "select all" invocation therefore runs the matching command on every registered
 * item. Items must go through AddItem and RemoveItem rather than Items directly, so that command
 * registration stays in step with the collection. Gathering concatenates the reports of selected
 * items in the order they were added.
 */
using CyroRex.Portos.Link.Common.ViewModels;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Sale.ViewModels
{
    internal class DailySalesReportsSelectionViewModel : ViewModelBase, IDailySalesReportsSelectionViewModel
    {
        public DailySalesReportsSelectionViewModel()
        {
            Items = new ObservableCollection<IDailySalesReportsSelectionItemViewModel>();

            SelectAllCurrentDailySalesReportsCommand = new CompositeCommand();
            SelectAllPreviousDailySalesReportsCommand = new CompositeCommand();
            SelectAllCurrentMonthDailySalesReportsCommand = new CompositeCommand();
            SelectAllPreviousMonthDailySalesReportsCommand = new CompositeCommand();
        }

        public ObservableCollection<IDailySalesReportsSelectionItemViewModel> Items { get; }

        public CompositeCommand SelectAllCurrentDailySalesReportsCommand { get; }

        /// <summary>
        /// The interface sees these composites as plain ICommand, while the class exposes
        /// CompositeCommand for registration.
        /// </summary>
        ICommand IDailySalesReportsSelectionViewModel.SelectAllCurrentDailySalesReportsCommand => SelectAllCurrentDailySalesReportsCommand;

        public CompositeCommand SelectAllPreviousDailySalesReportsCommand { get; }

        ICommand IDailySalesReportsSelectionViewModel.SelectAllPreviousDailySalesReportsCommand => SelectAllPreviousDailySalesReportsCommand;

        public CompositeCommand SelectAllCurrentMonthDailySalesReportsCommand { get; }

        ICommand IDailySalesReportsSelectionViewModel.SelectAllCurrentMonthDailySalesReportsCommand => SelectAllCurrentMonthDailySalesReportsCommand;

        public CompositeCommand SelectAllPreviousMonthDailySalesReportsCommand { get; }

        ICommand IDailySalesReportsSelectionViewModel.SelectAllPreviousMonthDailySalesReportsCommand => SelectAllPreviousMonthDailySalesReportsCommand;

        /// <summary>
        /// The interface gets a read-only view of the same observable collection, not a copy.
        /// </summary>
        IReadOnlyCollection<IDailySalesReportsSelectionItemViewModel> IDailySalesReportsSelectionViewModel.Items => Items;

        /// <summary>
        /// ToArray materializes the result so later changes to item ranges do not alter it. The
        /// IsSelected filter repeats the check each item already makes.
        /// </summary>
        public IEnumerable<DailySalesReport> GetSelectedDailySalesReports() => Items.Where(i => i.IsSelected).SelectMany(i => i.GetSelectedDailySalesReports()).ToArray();


        /// <summary>
        /// Clears every item's From and To but leaves their IsSelected flags unchanged.
        /// </summary>
        public void Reset()
        {
            foreach (var item in Items)
            {
                item.Reset();
            }
        }

        public void AddItem(IDailySalesReportsSelectionItemViewModel item)
        {
            if (item is null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // After this, each of the four composite commands also executes this item's matching
            // command.
            SelectAllCurrentDailySalesReportsCommand.RegisterCommand(item.SelectCurrentDailySalesReportCommand);
            SelectAllPreviousDailySalesReportsCommand.RegisterCommand(item.SelectPreviousDailySalesReportCommand);
            SelectAllCurrentMonthDailySalesReportsCommand.RegisterCommand(item.SelectCurrentMonthDailySalesReportsCommand);
            SelectAllPreviousMonthDailySalesReportsCommand.RegisterCommand(item.SelectPreviousMonthDailySalesReportsCommand);

            Items.Add(item);
        }

        public void RemoveItem(IDailySalesReportsSelectionItemViewModel item)
        {
            if (item is null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // Unregistering before removal stops a removed item from still reacting to the
            // select-all commands.
            SelectAllCurrentDailySalesReportsCommand.UnregisterCommand(item.SelectCurrentDailySalesReportCommand);
            SelectAllPreviousDailySalesReportsCommand.UnregisterCommand(item.SelectPreviousDailySalesReportCommand);
            SelectAllCurrentMonthDailySalesReportsCommand.UnregisterCommand(item.SelectCurrentMonthDailySalesReportsCommand);
            SelectAllPreviousMonthDailySalesReportsCommand.UnregisterCommand(item.SelectPreviousMonthDailySalesReportsCommand);

            Items.Remove(item);
        }
    }
}
