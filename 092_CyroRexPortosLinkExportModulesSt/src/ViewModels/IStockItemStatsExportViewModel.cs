/*
 * Defines what the stock item statistics export screen exposes: a read-only date range, transfer
 * type options, stock options, a settable stock choice and an export command.
 */
using CyroRex.mPOS.Core.Models;
using System;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Services;
using CyroRex.Portos.Link.Common.ViewModels;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using CyroRex.Portos.Link.Infrastructure.ViewModels;
using System.Windows.Input;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Export;
using Prism;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.ViewModels
{
    interface IStockItemStatsExportViewModel
    {
        DateTime DateTimeFrom { get; }
        DateTime DateTimeTo { get; }
        IList<StockTransferTypeOption> StockTransferTypeOptions { get; }
        /// <summary>
        /// Being an ObservableCollection, adding or removing entries raises change notifications,
        /// unlike the plain list of available options above.
        /// </summary>
        ObservableCollection<StockTransferTypeOption> SelectedStockTransferTypeOptions { get; }
        ObservableCollection<StockOption> StockOptions { get; }
        /// <summary>
        /// This is the only settable property; the other members expose fixed references, though
        /// both observable collections can still change their contents.
        /// </summary>
        Stock SelectedStock { set; get; }

        ICommand ExportStatsToXlsCommand { get; }
    }
}
