/*
 * Binding surface of the stats screen: the chosen PLU (nullable until one is selected), the
 * date-time range and a multi-selector of transfer types. It also exposes commands to pick or
 * clear the PLU and to export the stats.
 */
using System;
using System.Windows.Input;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Shared.Controls;

namespace CyroRex.Portos.Link.Modules.StockItemStats.ViewModels;

internal interface IStockItemStatsViewModel
{
	IPlu? Plu { get; }

	DateTime DateTimeFrom { get; set; }

	DateTime DateTimeTo { get; set; }

	IStockTransferTypeMultiSelector StockTransferTypes { get; }

	ICommand OpenPluSearchDialogCommand { get; }

	ICommand ClearSelectedPluCommand { get; }

	ICommand ExportStatsToXlsCommand { get; }
}
