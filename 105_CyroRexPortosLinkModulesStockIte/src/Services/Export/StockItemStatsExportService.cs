/*
 * Writes stock item stats to an .xlsx workbook with SpreadsheetLight. The first worksheet gets a
 * title, the creation time, the date filters and the stock card's name, code and stock name. A
 * second worksheet gets one table row per stats item, plus a totals row. The async entry point
 * only moves the synchronous work onto the thread pool: validation errors surface as a faulted
 * task, and an I/O failure while saving is rethrown as an InvalidOperationException with a
 * user-facing message.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.StockItemStats.Models;
using CyroRex.SpreadsheetLightExtensions;
using SpreadsheetLight;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Services.Export;

internal sealed class StockItemStatsExportService : IStockItemStatsExportService
{
    private readonly ILogger logger;

    public StockItemStatsExportService(ILoggerFactory loggerFactory)
    {
        if (loggerFactory is null)
        {
            throw new ArgumentNullException(nameof(loggerFactory));
        }

        this.logger = loggerFactory.CreateLogger<StockItemStatsExportService>();
    }

    Task IStockItemStatsExportService.ExportStatsAsync(IStockItemStats stats, string filePath, CancellationToken cancellationToken)
    {
        // The token is passed only to Task.Run, so it can stop the export from starting but does
        // not stop one that is already running.
        return Task.Run(() => this.ExportStats(stats, filePath), cancellationToken);
    }

    private void ExportStats(IStockItemStats stats, string xlsxFilePath)
    {
        if (stats is null)
        {
            throw new ArgumentNullException(nameof(stats));
        }

        if (string.IsNullOrWhiteSpace(xlsxFilePath))
        {
            throw new ArgumentException("Invalid file path.", nameof(xlsxFilePath));
        }

        // The extension check ignores case, so ".XLSX" passes, while a path with no extension
        // fails.
        if (Path.GetExtension(xlsxFilePath).ToLowerInvariant() != ".xlsx")
        {
            throw new ArgumentException("XLSX file format expected.", nameof(xlsxFilePath));
        }

        var document = new SLDocument();
        document.DocumentProperties.Title = "Pohyby na skladovej karte";

        var topLeftCell = CellReference.TopLeft;
        // The title cell is merged with the cell three NextColumn steps to its right and styled at
        // 18 pt.
        document.MergeWorksheetCells(topLeftCell, topLeftCell.NextColumn().NextColumn().NextColumn());
        document.SetCellValue(topLeftCell, "Pohyby na skladovej karte");
        document.SetCellStyle(topLeftCell, new SLStyle { Font = new SLFont { FontSize = 18 } });

        // The filter section starts two lines under the title, back at the first column.
        var col1TopLeftCell = topLeftCell.AddLines(2).StartOfLine();
        var filterSectionCell = AddFilterSection(document, stats, col1TopLeftCell);
        document.AutoFitColumn(0, (int)filterSectionCell.Column);

        // AddWorksheet also makes the new sheet the current one, so the table below goes on the
        // second worksheet, again starting at its top-left cell.
        _ = document.AddWorksheet("Pohyby_na_skladovej_karte");

        var tableTopLeftCell = CellReference.TopLeft;
        var tableBottomRightCel = AddTable(document, stats, tableTopLeftCell);
        document.AutoFitColumn(0, (int)tableBottomRightCel.Column);

        try
        {
            // The target folder is created if it is missing; CreateDirectory does nothing when the
            // folder already exists.
            var directoryName = Directory.GetParent(xlsxFilePath)?.FullName;
            if (directoryName != null)
            {
                _ = Directory.CreateDirectory(directoryName);
            }

            document.SaveAs(xlsxFilePath);

            this.logger.LogInformation("Sale stats exported to file {filePath}", xlsxFilePath);
        }
        catch (IOException exc)
        {
            // Only an IOException, such as the file being locked by another application, is
            // wrapped here; other exceptions propagate unchanged.
            throw new InvalidOperationException("Údaje nebolo možné exportovať do súboru. Uistite sa, že zvolený súbor nie je otvorený v inej aplikácii.", exc);
        }
    }

    /// <summary>
    /// Writes label/value pairs in two columns, one pair per line, and returns the start of the
    /// line after the last pair. Dates are converted with ToLocalTime and formatted as dd.MM.yyyy
    /// HH:mm:ss, and an unset bound leaves its value cell empty. Headings are 14 pt and merged over
    /// two columns.
    /// </summary>
    private static CellReference AddFilterSection(SLDocument doc, IStockItemStats stats, CellReference topLeftCell)
    {
        var cell = topLeftCell;
        var options = stats.Options;

        doc.SetCellValue(cell, "Vytvorené:");
        cell = cell.NextColumn();
        // The creation stamp is the local time of the export, not of the stats calculation.
        doc.SetCellValue(cell, DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));

        cell = cell.StartOfNextLine();

        cell = cell.StartOfNextLine();
        doc.SetCellValue(cell, "Použité filtre");
        doc.SetCellStyle(cell, new SLStyle { Font = new SLFont { FontSize = 14 } });
        doc.MergeWorksheetCells(cell, cell.NextColumn());

        cell = cell.StartOfNextLine();
        doc.SetCellValue(cell, "Dátum od:");
        if (options.DateFrom.HasValue)
        {
            var dateFrom = options.DateFrom.Value.ToLocalTime();
            doc.SetCellValue(cell.NextColumn(), dateFrom.ToString("dd.MM.yyyy HH:mm:ss"));
        }

        cell = cell.StartOfNextLine();
        doc.SetCellValue(cell, "Dátum do:");
        if (options.DateTo.HasValue)
        {
            var dateTo = options.DateTo.Value.ToLocalTime();
            doc.SetCellValue(cell.NextColumn(), dateTo.ToString("dd.MM.yyyy HH:mm:ss"));
        }

        // Two StartOfNextLine calls leave one empty line before the stock card heading.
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

        return cell;
    }

    /// <summary>
    /// Fills the table through the table factory's cursor. Every item writes exactly 14 cells in
    /// header order, and the cursor moves to the next row only between items. After the loop,
    /// CurrentCell is therefore the last cell of the last row and serves as the table's
    /// bottom-right corner; for 3 items, GetNextRow runs twice.
    /// </summary>
    private static CellReference AddTable(SLDocument doc, IStockItemStats stats, CellReference topLeftCell)
    {
        if (doc is null)
        {
            throw new ArgumentNullException(nameof(doc));
        }

        if (stats is null)
        {
            throw new ArgumentNullException(nameof(stats));
        }

        if (topLeftCell is null)
        {
            throw new ArgumentNullException(nameof(topLeftCell));
        }

        var headerCellValues = new string[]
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
            "Názov fiskálnej tlačiarne",
        };

        var tableFactory = doc.CreateTableFactory(topLeftCell, headerCellValues);
        var items = stats.Items;

        for (var i = 0; i < items.Count; i++)
        {
            var item = items[i];

            doc.SetCellValue(tableFactory.CurrentCell, item.StockTransfer.CreatedAt.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss"));
            doc.SetCellValue(tableFactory.GetNextCell(), item.StockTransfer.Type.GetDescription());
            doc.SetCellValue(tableFactory.GetNextCell(), item.TotalQuantity.Amount);
            doc.SetCellValue(tableFactory.GetNextCell(), item.TotalPurchasePriceWithoutVat.Amount);
            doc.SetCellValue(tableFactory.GetNextCell(), item.AveragePurchasePriceWithoutVat.Amount);

            // Missing stock-taking quantities still advance the cursor, so later values stay under
            // their own headers.
            if (item.StockTakingItemExpectedQuantity.HasValue)
            {
                doc.SetCellValue(tableFactory.GetNextCell(), item.StockTakingItemExpectedQuantity.Value.Amount);
            }
            else
            {
                tableFactory.GetNextCell();
            }

            if (item.StockTakingItemActualQuantity.HasValue)
            {
                doc.SetCellValue(tableFactory.GetNextCell(), item.StockTakingItemActualQuantity.Value.Amount);
            }
            else
            {
                tableFactory.GetNextCell();
            }

            doc.SetCellValue(tableFactory.GetNextCell(), item.StockTransfer.DocumentNumber);
            doc.SetCellValue(tableFactory.GetNextCell(), item.StockTransfer.Note);
            // The user shown is whoever closed the transfer, or its creator when no closer is set.
            doc.SetCellValue(tableFactory.GetNextCell(), (item.StockTransfer.ClosedBy ?? item.StockTransfer.CreatedBy).Name);

            // Ticket columns are filled only when the ticket exists and has CloseInfo; otherwise
            // all four cells are skipped to keep the columns aligned.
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

            if (i < items.Count - 1)
            {
                tableFactory.GetNextRow();
            }
        }

        var bottomRightCell = tableFactory.CurrentCell;

        var table = doc.CreateTable(topLeftCell, bottomRightCell);

        // Totals row indexes are table columns counted from 1: the label goes under Date, sums
        // under the quantity change and total purchase price, and an average under the average
        // purchase price.
        table.HasTotalRow = true;
        table.SetTotalRowLabel(1, "Spolu");

        table.SetTotalRowFunction(3, SLTotalsRowFunctionValues.Sum);
        table.SetTotalRowFunction(4, SLTotalsRowFunctionValues.Sum);
        table.SetTotalRowFunction(5, SLTotalsRowFunctionValues.Average);

        doc.InsertTable(table);

        return bottomRightCell;
    }
}
