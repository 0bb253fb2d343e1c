/*
 * Provides the sale export view model with fixed content: a selector of four items and three
 * history entries for one fiscal name, covering report numbers 1 through 8, exported five days
 * ago, one day ago and now.
 */
using CyroRex.Portos.Link.ExportModules.Sale.Models;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace CyroRex.Portos.Link.ExportModules.Sale.ViewModels.Mocks
{
    internal class SaleExportViewModelMock : ISaleExportViewModel
    {
        public SaleExportViewModelMock()
        {
            DsrSelector = new DailySalesReportsSelectionViewModelMock();

            ExportHistory = new List<ExportHistoryItem>
            {
                new ExportHistoryItem{DsrNoFrom = 1, DsrNoTo = 1, ExportedAt = DateTime.Now.AddDays(-5), FiscalName = "garleLia"},
                new ExportHistoryItem{DsrNoFrom = 2, DsrNoTo = 4, ExportedAt = DateTime.Now.AddDays(-1), FiscalName = "garleLia"},
                new ExportHistoryItem{DsrNoFrom = 5, DsrNoTo = 8, ExportedAt = DateTime.Now, FiscalName = "garleLia"},
            };
        }

        /// <summary>
        /// The three export commands are plain settable properties and are null until assigned.
        /// </summary>
        public ICommand ExportTicketsToDbfCommand { get; set; }

        public ICommand ExportTicketsToCsvCommand { get; set; }

        public ICommand ExportPlusToCsvCommand { get; set; }

        public IDailySalesReportsSelectionViewModel DsrSelector { get; }

        public IReadOnlyCollection<ExportHistoryItem> ExportHistory { get; }
    }
}
