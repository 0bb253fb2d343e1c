using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ClosedXML.Excel;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Calculation;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Export;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace CyroRex.Portos.Link.Tests
{
    public class StockCardExportTests
    {
        [Fact]
        public async Task Stock_card_movements_go_to_a_table_with_totals_on_the_second_sheet()
        {
            var plu = new Plu { Code = 12, StockName = "Bar", Name = "Pivo" };
            var stats = new StockItemStats(new StockItemStatsOptions(plu));
            // Income of 10 first, then outcome of 4. The third argument is null, so no stock
            // taking is attached.
            stats.Items.Add(new StockItemStatsItem(Transfer(StockTransferType.Income, 10m), new PluId(12, "Bar"), null, null));
            stats.Items.Add(new StockItemStatsItem(Transfer(StockTransferType.Outcome, 4m), new PluId(12, "Bar"), null, null));
            // A fresh name for each run, so runs cannot overwrite each other's workbook.
            var filePath = Path.Combine(Path.GetTempPath(), $"karta-{Guid.NewGuid():N}.xlsx");

            IStockItemStatsExportService service = new StockItemStatsExportService(NullLoggerFactory.Instance);
            try
            {
                await service.ExportStatsAsync(stats, filePath, CancellationToken.None);

                using var workbook = new XLWorkbook(filePath);
                // The first sheet holds only the title in A1. The movements sheet is named with
                // the same words joined by underscores.
                Assert.Equal("Pohyby na skladovej karte", workbook.Worksheet(1).Cell(1, 1).GetString());
                var sheet = workbook.Worksheet("Pohyby_na_skladovej_karte");
                Assert.Equal("Druh skl. pohybu", sheet.Cell(1, 2).GetString());
                // Rows follow the order the items were added: the income is Príjemka in row 2, the
                // outcome is Výdajka in row 3.
                Assert.Equal("Príjemka", sheet.Cell(2, 2).GetString());
                Assert.Equal("Výdajka", sheet.Cell(3, 2).GetString());
                // One table with a totals row, labelled Spolu in the first column. Field is
                // zero-based, so the third column is summed and the fifth is averaged.
                var table = Assert.Single(sheet.Tables);
                Assert.True(table.ShowTotalsRow);
                Assert.Equal("Spolu", table.Field(0).TotalsRowLabel);
                Assert.Equal(XLTotalsRowFunction.Sum, table.Field(2).TotalsRowFunction);
                Assert.Equal(XLTotalsRowFunction.Average, table.Field(4).TotalsRowFunction);
            }
            finally
            {
                // Deleted in finally, so a failed assertion still removes the file.
                File.Delete(filePath);
            }

            // An .xls path is rejected with ArgumentException.
            await Assert.ThrowsAsync<ArgumentException>(() => service.ExportStatsAsync(stats, "karta.xls", CancellationToken.None));
        }

        [Fact]
        public async Task Stock_card_shows_the_expected_quantity_of_a_stock_taking_item_not_yet_counted()
        {
            var stockTaking = new StockTaking();
            // The stock taking item is for the same product, 12 in Bar, and sets only the expected
            // quantity 7.
            stockTaking.Items.Add(new StockTakingItem { ExpectedQuantity = new Quantity(7m, "ks"), Plu = new StockTakingItemPlu { Code = 12, StockName = "Bar" } });
            var stats = new StockItemStats(new StockItemStatsOptions(new Plu { Code = 12, StockName = "Bar", Name = "Pivo" }));
            stats.Items.Add(new StockItemStatsItem(Transfer(StockTransferType.Income, 10m), new PluId(12, "Bar"), stockTaking, null));
            var filePath = Path.Combine(Path.GetTempPath(), $"karta-{Guid.NewGuid():N}.xlsx");
            try
            {
                await ((IStockItemStatsExportService)new StockItemStatsExportService(NullLoggerFactory.Instance)).ExportStatsAsync(stats, filePath, CancellationToken.None);

                using var workbook = new XLWorkbook(filePath);
                var sheet = workbook.Worksheet("Pohyby_na_skladovej_karte");
                // Column 6 shows the expected 7 from the stock taking, and column 7 stays empty
                // because nothing was counted.
                Assert.Equal((7m, true), (sheet.Cell(2, 6).GetValue<decimal>(), sheet.Cell(2, 7).IsEmpty()));
            }
            finally
            {
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// An income puts the item in DestinationPlu and an outcome puts it in SourcePlu. Any other
        /// type gets neither.
        /// </summary>
        private static StockTransfer Transfer(StockTransferType type, decimal quantity)
        {
            var itemPlu = new StockTransferItemPlu
            {
                Code = 12,
                Name = "Pivo",
                StockName = "Bar",
                UnitPurchasePrice = new Money(1.20m, "EUR"),
                UnitRetailPrice = new Money(2.00m, "EUR"),
                Vat = new VatInfo(1, 20),
                Type = PluType.StockItem,
                Quantity = new Quantity(quantity, "ks"),
            };
            var transfer = new StockTransfer
            {
                Type = type,
                CurrencyLabel = "EUR",
                CreatedAt = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc),
                CreatedBy = new UserInfo("Jana", "jana"),
                DocumentNumber = type == StockTransferType.Income ? "P1" : "V1",
            };
            transfer.Items.Add(new StockTransferItem
            {
                DestinationPlu = type == StockTransferType.Income ? itemPlu : null,
                SourcePlu = type == StockTransferType.Outcome ? itemPlu : null,
            });
            return transfer;
        }
    }
}
