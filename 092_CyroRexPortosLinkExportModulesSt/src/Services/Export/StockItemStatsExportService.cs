/*
 * Writes stock item stats to an XLSX workbook with SpreadsheetLight, on a worker thread started by
 * Task.Run. After the inputs are checked, the first sheet gets a title and a summary of the date
 * filters and the chosen PLU. A second sheet then gets one table row per stats item and a totals
 * row. The file is saved to the given path, and the folder is created first if needed. An
 * IOException during saving is rethrown as InvalidOperationException with a message for the user.
 */
using Microsoft.Extensions.Logging;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Models;
using CyroRex.SpreadsheetLightExtensions;
using SpreadsheetLight;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Export
{
	internal sealed class StockItemStatsExportService : IStockItemStatsExportService
	{
		private readonly ILogger logger;

		public StockItemStatsExportService(ILoggerFactory loggerFactory)
		{
			if (loggerFactory is null)
				throw new ArgumentNullException(nameof(loggerFactory));

			logger = loggerFactory.CreateLogger<StockItemStatsExportService>();
		}

		Task IStockItemStatsExportService.ExportStatsAsync(IStockItemStats stats, string filePath, CancellationToken cancellationToken)
		{
			// The token only stops the work if it is cancelled before the task starts; ExportStats
			// itself never checks it.
			return Task.Run(() => ExportStats(stats, filePath), cancellationToken);
		}

		private void ExportStats(IStockItemStats stats, string xlsxFilePath)
		{
			if (stats is null)
				throw new ArgumentNullException(nameof(stats));
			if (string.IsNullOrWhiteSpace(xlsxFilePath))
				throw new ArgumentException("Invalid file path.", nameof(xlsxFilePath));
			// GetExtension includes the dot and the case is folded, so "Report.XLSX" passes and
			// "report.xls" is rejected.
			if (Path.GetExtension(xlsxFilePath).ToLowerInvariant() != ".xlsx")
				throw new ArgumentException("XLSX file format expected.", nameof(xlsxFilePath));

			var doc = new SLDocument();
			doc.DocumentProperties.Title = "Pohyby na skladovej karte";

			var topLeft = CellReference.TopLeft;
			// The title cell is merged with the three cells to its right, giving four columns in
			// all.
			doc.MergeWorksheetCells(topLeft, topLeft.NextColumn().NextColumn().NextColumn());
			doc.SetCellValue(topLeft, "Pohyby na skladovej karte");
			doc.SetCellStyle(topLeft, new SLStyle { Font = new SLFont { FontSize = 18 } });
			var from = topLeft.AddLines(2).StartOfLine();
			var to = AddFilterSection(doc, stats, from);
			doc.AutoFitColumn(0, (int)to.Column);

			// In SpreadsheetLight, AddWorksheet also makes the new sheet current. The table below
			// therefore goes on the second sheet, and the title and filters stay on the first.
			doc.AddWorksheet("Pohyby_na_skladovej_karte");
			var tableFrom = CellReference.TopLeft;
			var tableTo = AddTable(doc, stats, tableFrom);
			doc.AutoFitColumn(0, (int)tableTo.Column);

			try
			{
				var dirPath = Directory.GetParent(xlsxFilePath).FullName;
				// CreateDirectory does nothing when the folder already exists, so repeated exports
				// to the same folder are fine.
				Directory.CreateDirectory(dirPath);

				doc.SaveAs(xlsxFilePath);
				logger.LogInformation("Sale stats exported to file {filePath}", xlsxFilePath);
			}
			catch (IOException ioException)
			{
				// A locked target file surfaces as an IOException, which explains why the message
				// asks the user to close the file in other applications.
				throw new InvalidOperationException("Údaje nebolo možné exportovať do súboru. Uistite sa, že zvolený súbor nie je otvorený v inej aplikácii.", ioException);
			}
		}

		private CellReference AddFilterSection(SLDocument doc, IStockItemStats stats, CellReference topLeftCell)
		{
			CellReference cell = topLeftCell;

			var options = stats.Options;

			doc.SetCellValue(cell, "Vytvorené:");
			cell = cell.NextColumn();
			// The creation stamp is the local time when the export runs, not a value taken from
			// the stats.
			doc.SetCellValue(cell, DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));
			cell = cell.StartOfNextLine().StartOfNextLine();

			doc.SetCellValue(cell, "Použité filtre");
			doc.SetCellStyle(cell, new SLStyle { Font = new SLFont { FontSize = 14 } });
			doc.MergeWorksheetCells(cell, cell.NextColumn());
			cell = cell.StartOfNextLine();

			doc.SetCellValue(cell, "Dátum od:");
			// A missing bound leaves the value cell empty but keeps its label row. Dates are shown
			// in local time.
			if (options.DateFrom != null)
			{
				var date = options.DateFrom.Value
					.ToLocalTime()
					.ToString("dd.MM.yyyy HH:mm:ss");
				doc.SetCellValue(cell.NextColumn(), date);
			}
			cell = cell.StartOfNextLine();

			doc.SetCellValue(cell, "Dátum do:");
			if (options.DateTo != null)
			{
				var date = options.DateTo.Value
					.ToLocalTime()
					.ToString("dd.MM.yyyy HH:mm:ss");
				doc.SetCellValue(cell.NextColumn(), date);
			}
			// Two line moves leave one blank row between the filter block and the PLU block.
			cell = cell.StartOfNextLine().StartOfNextLine();

			var plu = options.Plu;
			doc.SetCellValue(cell, "Skladová karta");
			doc.SetCellStyle(cell, new SLStyle { Font = new SLFont { FontSize = 14 } });
			doc.MergeWorksheetCells(cell, cell.NextColumn());
			cell = cell.StartOfNextLine();

			doc.SetCellValue(cell, "Názov:");
			doc.SetCellValue(cell.NextColumn(), plu.Name);
			cell = cell.StartOfNextLine();

			doc.SetCellValue(cell, "Číslo:");
			doc.SetCellValue(cell.NextColumn(), plu.Code);
			cell = cell.StartOfNextLine();

			doc.SetCellValue(cell, "Názov skladu:");
			doc.SetCellValue(cell.NextColumn(), plu.StockName);
			cell = cell.StartOfNextLine();

			// The returned cell is at the start of the row after the last PLU line.
			return cell;
		}

		private CellReference AddTable(SLDocument doc, IStockItemStats stats, CellReference topLeftCell)
		{
			if (doc is null)
				throw new ArgumentNullException(nameof(doc));
			if (stats is null)
				throw new ArgumentNullException(nameof(stats));
			if (topLeftCell is null)
				throw new ArgumentNullException(nameof(topLeftCell));

			// The 14 headers fix the column order. Each data row below must advance through
			// exactly 14 cells in this order, or later columns shift.
			var tableFactory = doc.CreateTableFactory(
				topLeftCell,
				new[]
				{
					"Dátum",
					"Druh skl. pohybu",
					"Celková zmena množstva",
					"Celková nákupná cena bez DPH",
					"Priemerná nákupná cena bez DPH",
					"Očakávané množstvo pri inventúre",
					"Skutočné množstvo pri inventúre",
					"Číslo skl. pohybu",
					"Poznámka k skladovému pohybu",
					"Používateľ",
					"Názov pokladničného dokladu",
					"Číslo pokladničného dokladu",
					"Číslo dennej uzávierky pokladničného dokladu",
					"Názov fiskálnej tlačiarne"
				});

			var items = stats.Items;
			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i];

				// The first value of a row goes into CurrentCell; every later value first moves
				// right with GetNextCell.
				doc.SetCellValue(tableFactory.CurrentCell, item.StockTransfer.CreatedAt.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss"));
				doc.SetCellValue(tableFactory.GetNextCell(), item.StockTransfer.Type.GetDescription());
				doc.SetCellValue(tableFactory.GetNextCell(), item.TotalQuantity.Amount);
				doc.SetCellValue(tableFactory.GetNextCell(), item.TotalPurchasePriceWithoutVat.Amount);
				doc.SetCellValue(tableFactory.GetNextCell(), item.AveragePurchasePriceWithoutVat.Amount);

				// A null quantity still advances one cell, so the following columns stay aligned
				// with their headers.
				if (item.StockTakingItemExpectedQuantity != null)
					doc.SetCellValue(
						tableFactory.GetNextCell(),
						item.StockTakingItemExpectedQuantity.Value.Amount);
				else
					tableFactory.GetNextCell();

				if (item.StockTakingItemActualQuantity != null)
					doc.SetCellValue(
						tableFactory.GetNextCell(),
						item.StockTakingItemActualQuantity.Value.Amount);
				else
					tableFactory.GetNextCell();

				doc.SetCellValue(tableFactory.GetNextCell(), item.StockTransfer.DocumentNumber);
				doc.SetCellValue(tableFactory.GetNextCell(), item.StockTransfer.Note);
				// The user shown is whoever closed the transfer, or its creator if it has not been
				// closed.
				doc.SetCellValue(
					tableFactory.GetNextCell(),
					(item.StockTransfer.ClosedBy ?? item.StockTransfer.CreatedBy).Name);

				// The four ticket columns are filled only for a ticket with close info; otherwise
				// four cells are skipped to keep the 14-column width.
				if (item.Ticket?.CloseInfo != null)
				{
					doc.SetCellValue(tableFactory.GetNextCell(), item.Ticket.Name);
					doc.SetCellValue(tableFactory.GetNextCell(), item.Ticket.CloseInfo.Number);
					doc.SetCellValue(tableFactory.GetNextCell(), item.Ticket.CloseInfo.DailySalesReportNumber);
					doc.SetCellValue(tableFactory.GetNextCell(), item.Ticket.CloseInfo.FiscalName);
				}
				else
				{
					tableFactory.GetNextCell();
					tableFactory.GetNextCell();
					tableFactory.GetNextCell();
					tableFactory.GetNextCell();
				}

				// No row is advanced after the last item, so CurrentCell ends on the last data
				// cell and becomes the table's bottom-right corner.
				if (i < items.Count - 1)
					tableFactory.GetNextRow();
			}

			var tableLastCell = tableFactory.CurrentCell;
			var table = doc.CreateTable(topLeftCell, tableLastCell);
			table.HasTotalRow = true;
			// Table column indexes are 1-based here. The label goes under Dátum, sums go under
			// total quantity change and total purchase price, and an average goes under average
			// purchase price.
			table.SetTotalRowLabel(1, "Spolu");
			table.SetTotalRowFunction(3, SLTotalsRowFunctionValues.Sum);
			table.SetTotalRowFunction(4, SLTotalsRowFunctionValues.Sum);
			table.SetTotalRowFunction(5, SLTotalsRowFunctionValues.Average);

			doc.InsertTable(table);

			// The caller uses this cell's column as the end of the auto-fit range.
			return tableLastCell;
		}
	}
}
