using System.Globalization;
using System.IO;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.SaleStats.Models;
using CyroRex.SpreadsheetLightExtensions;
using Microsoft.Extensions.Logging;
using SpreadsheetLight;

namespace CyroRex.Portos.Link.Modules.SaleStats.Services;

/// <summary>
/// Writes sale statistics into an XLSX workbook: the first sheet holds the filters and the totals,
/// the second a table with one row per PLU, grouped by analytical group and article category.
/// </summary>
internal sealed class SaleStatsExportService : ISaleStatsExportService
{
    private const string MoneyFormat = "#,##0.00";
    private const string PercentFormat = "0.00%";

    private readonly ILogger logger;

    public SaleStatsExportService(ILoggerFactory loggerFactory)
    {
        if (loggerFactory is null) throw new ArgumentNullException(nameof(loggerFactory));

        logger = loggerFactory.CreateLogger<SaleStatsExportService>();
    }

    /// <summary>
    /// The workbook is built and saved on a thread-pool thread. The token only keeps the export
    /// from starting and does not stop one already running.
    /// </summary>
    public Task ExportSaleStatsAsync(IReadOnlySaleStats stats, string filePath, CancellationToken cancellationToken)
        => Task.Run(() => ExportSaleStats(stats, filePath), cancellationToken);

    private void ExportSaleStats(IReadOnlySaleStats stats, string xlsxFilePath)
    {
        if (stats is null) throw new ArgumentNullException(nameof(stats));
        if (string.IsNullOrWhiteSpace(xlsxFilePath)) throw new ArgumentException("Invalid file path.", nameof(xlsxFilePath));
        // The extension check ignores case, so "Report.XLSX" is accepted.
        if (Path.GetExtension(xlsxFilePath).ToLowerInvariant() != ".xlsx") throw new ArgumentException("XLSX file format expected.", nameof(xlsxFilePath));

        var doc = new SLDocument();
        doc.DocumentProperties.Title = "Štatistiky predaja";

        var cell = CellReference.TopLeft;
        doc.SetCellValue(cell, "Štatistiky predaja");
        doc.SetCellStyle(cell, new SLStyle { Font = new SLFont { FontSize = 18 } });

        cell = cell.AddLines(2).StartOfLine();
        doc.SetCellValue(cell, "Vytvorené:");
        // Local time in a fixed day.month.year pattern. The invariant culture keeps the separators
        // the same on every machine.
        doc.SetCellValue(cell.NextColumn(), DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));

        cell = cell.StartOfNextLine().StartOfNextLine();
        doc.SetCellValue(cell, "Použité filtre");
        doc.SetCellStyle(cell, new SLStyle { Font = new SLFont { FontSize = 14 } });
        var options = stats.Options;
        cell = cell.StartOfNextLine();
        doc.SetCellValue(cell, "Dátum od:");
        // Filter bounds are converted to local time before formatting. A missing bound leaves the
        // value cell empty.
        if (options.DateFrom.HasValue) doc.SetCellValue(cell.NextColumn(), options.DateFrom.Value.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));
        cell = cell.StartOfNextLine();
        doc.SetCellValue(cell, "Dátum do:");
        if (options.DateTo.HasValue) doc.SetCellValue(cell.NextColumn(), options.DateTo.Value.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));
        cell = cell.StartOfNextLine();
        doc.SetCellValue(cell, "Fiskálne tlačiarne:");
        // A null or empty list means no printer filter was applied, so the all label is written
        // instead.
        doc.SetCellValue(cell.NextColumn(), options.FiscalNames?.Count > 0 ? string.Join(", ", options.FiscalNames) : "Všetky");
        cell = cell.StartOfNextLine();
        doc.SetCellValue(cell, "Typy skladových pohybov:");
        doc.SetCellValue(cell.NextColumn(), options.Types?.Count > 0 ? string.Join(", ", options.Types.Select(i => i.GetDescription())) : "Všetky");

        cell = cell.StartOfNextLine().StartOfNextLine();
        doc.SetCellValue(cell, "Sumárne údaje");
        doc.SetCellStyle(cell, new SLStyle { Font = new SLFont { FontSize = 14 } });
        cell = cell.StartOfNextLine();
        doc.SetCellValue(cell, "Počet dokladov:");
        // The cast makes the count a whole number through the long overload.
        doc.SetCellValue(cell.NextColumn(), (long)stats.TicketsCount);
        cell = cell.StartOfNextLine();
        doc.SetCellValue(cell, "Počet skladových pohybov:");
        doc.SetCellValue(cell.NextColumn(), (long)stats.StockTransfersCount);
        cell = cell.StartOfNextLine();
        doc.SetCellValue(cell, "Počet položiek skladových pohybov:");
        doc.SetCellValue(cell.NextColumn(), (long)stats.StockTransferItemsCount);
        doc.AutoFitColumn(1, 2);

        // The added sheet becomes the current one, so the table below goes there and not onto the
        // summary sheet.
        _ = doc.AddWorksheet("Statistiky_predaja");
        var headers = new[]
        {
            "Analytická skupina",
            "Tovarová skupina",
            "Názov tovarovej skupiny",
            "Sklad",
            "Číslo",
            "Názov",
            "Množstvo",
            "Jednotka",
            "Tržba s DPH",
            "Tržba bez DPH",
            "Náklady bez DPH",
            "Zisk bez DPH",
            "Marža",
        };
        var topLeftCell = CellReference.TopLeft;
        var table = doc.CreateTableFactory(topLeftCell, headers);
        // The first PLU is written into the factory's starting row. Every later PLU moves to the
        // next row first, so no blank row is left.
        var isFirstRow = true;
        // Empty groups and categories are skipped so they add no rows.
        foreach (var group in stats.Groups.Where(i => !i.IsEmpty()))
        {
            foreach (var articleCategory in group.ArticleCategories.Where(i => !i.IsEmpty()))
            {
                foreach (var plu in articleCategory.Plus)
                {
                    if (!isFirstRow) table.GetNextRow();
                    isFirstRow = false;

                    doc.SetCellValue(table.CurrentCell, group.Name);
                    doc.SetCellValue(table.GetNextCell(), articleCategory.Label);
                    // A missing description or unit is written as empty text, so every column of
                    // the row gets a cell.
                    doc.SetCellValue(table.GetNextCell(), articleCategory.Description ?? "");
                    doc.SetCellValue(table.GetNextCell(), plu.PluId.StockName);
                    doc.SetCellValue(table.GetNextCell(), (long)plu.PluId.Code);
                    doc.SetCellValue(table.GetNextCell(), plu.Name);
                    doc.SetCellValue(table.GetNextCell(), plu.TotalQuantity.Amount);
                    doc.SetCellValue(table.GetNextCell(), plu.TotalQuantity.Unit ?? "");
                    doc.SetNumericCellValue(table.GetNextCell(), plu.TotalRevenueWithVat.Amount, MoneyFormat);
                    doc.SetNumericCellValue(table.GetNextCell(), plu.TotalRevenueWithoutVat.Amount, MoneyFormat);
                    doc.SetNumericCellValue(table.GetNextCell(), plu.GetCostWithoutVat().Amount, MoneyFormat);
                    doc.SetNumericCellValue(table.GetNextCell(), plu.GetProfit().Amount, MoneyFormat);
                    // The margin cell is always taken, so the cursor ends on the last column. When
                    // GetProfitMargin returns null, the cell stays empty.
                    var margin = table.GetNextCell();
                    if (plu.GetProfitMargin() is decimal profitMargin) doc.SetNumericCellValue(margin, profitMargin, PercentFormat);
                }
            }
        }

        // After the loop, the current cell is the last column of the last row, which bounds the
        // table.
        var bottomRightCell = table.CurrentCell;
        var slTable = doc.CreateTable(topLeftCell, bottomRightCell);
        slTable.HasTotalRow = true;
        slTable.SetTotalRowLabel(1, "Spolu");
        // Columns 9 to 12 are revenue with VAT, revenue without VAT, cost and profit. The margin
        // column gets no total, since a sum of percentages means nothing.
        slTable.SetTotalRowFunction(9, SLTotalsRowFunctionValues.Sum);
        slTable.SetTotalRowFunction(10, SLTotalsRowFunctionValues.Sum);
        slTable.SetTotalRowFunction(11, SLTotalsRowFunctionValues.Sum);
        slTable.SetTotalRowFunction(12, SLTotalsRowFunctionValues.Sum);
        doc.InsertTable(slTable);
        doc.AutoFitColumn(1, headers.Length);

        try
        {
            // The target folder is created first, so saving into a new folder does not fail.
            var directoryName = Directory.GetParent(xlsxFilePath)?.FullName;
            if (directoryName != null) _ = Directory.CreateDirectory(directoryName);

            doc.SaveAs(xlsxFilePath);
            logger.LogInformation("Sale stats exported to file {filePath}", xlsxFilePath);
        }
        catch (IOException exc)
        {
            // Only an IOException is wrapped, with a user-facing message about the file being open
            // elsewhere. Other exceptions pass through unchanged.
            throw new InvalidOperationException("Údaje nebolo možné exportovať do súboru. Uistite sa, že zvolený súbor nie je otvorený v inej aplikácii.", exc);
        }
    }
}
