/*
 * Implements the stock item stats export view model interface with fixed in-memory data instead of
 * services. It offers all six transfer type options, with none selected, and a single stock that
 * is selected from the start. The dates default to midnight today and the moment of construction.
 * Nothing assigns ExportStatsToXlsCommand here, so it stays null unless a caller sets it.
 */
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.ViewModels.Mocks
{
    internal sealed class StockItemStatsExportViewModelMock : IStockItemStatsExportViewModel
    {
        /// <summary>
        /// Left null by default; binding a button to it gives a control with no command.
        /// </summary>
        public ICommand ExportStatsToXlsCommand { get; set; }

        public DateTime DateTimeFrom { get; set; } = DateTime.Today;
        public DateTime DateTimeTo { get; set; } = DateTime.Now;

        public IList<StockTransferTypeOption> StockTransferTypeOptions { get; }
        public ObservableCollection<StockTransferTypeOption> SelectedStockTransferTypeOptions { get; } = new ObservableCollection<StockTransferTypeOption>();

        public ObservableCollection<StockOption> StockOptions { get; }
        public Stock SelectedStock { get; set; }

        public StockItemStatsExportViewModelMock()
        {
            this.StockTransferTypeOptions = new List<StockTransferTypeOption>
            {
                new StockTransferTypeOption(StockTransferType.Income),
                new StockTransferTypeOption(StockTransferType.Outcome),
                new StockTransferTypeOption(StockTransferType.Transfer),
                new StockTransferTypeOption(StockTransferType.Correction),
                new StockTransferTypeOption(StockTransferType.Sale),
                new StockTransferTypeOption(StockTransferType.Invoice),
            };

            this.StockOptions = new ObservableCollection<StockOption>
            {
                new StockOption(new Stock{ Name = "S01", Description = "Hlavný sklad"})
            };
            // Depends on the list built just above having exactly one entry; an empty list would
            // throw here.
            this.SelectedStock = this.StockOptions[0].Value;
        }
    }
}
