using ClosedXML.Excel;
using CyroRex.Math;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Link.Business.Builders;
using CyroRex.Portos.Link.Modules.SaleStats.Models;
using CyroRex.Portos.Link.Modules.SaleStats.Services;
using CyroRex.Portos.Link.Modules.SaleStats.Services.Calculation;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace PortosLink.Modules.Tests;

public sealed class SaleStatsExportTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own workbook path, which Dispose deletes.
    /// </summary>
    private readonly string filePath = Path.Combine(Path.GetTempPath(), $"statistiky-predaja-{Guid.NewGuid():N}.xlsx");

    public void Dispose() => File.Delete(filePath);

    [Fact]
    public async Task Sale_statistics_are_written_to_an_xlsx_sheet_with_a_row_per_plu_of_a_group()
    {
        // The tag "Bar" is what the first column of a row shows for the group.
        var category = new ArticleCategory("NAP", "Nápoje") { Tags = new HashSet<string> { "Bar" } };
        var sale = new StockTransferBuilder(PortosPrincipal.CreateAnonymous(), "EUR", StockTransferType.Sale)
            .AddItem(new StockTransferItem
            {
                SourcePlu = new StockTransferItemPlu
                {
                    Code = 1,
                    StockName = "S01",
                    Name = "Káva",
                    Type = PluType.StockItem,
                    Quantity = new Quantity(3m, "ks"),
                    UnitRetailPrice = new UnitPrice(1.5m, "EUR"),
                    Vat = VatInfo.Create(new Vat(1, 20m)),
                },
            })
            .Build();
        // The helper links PLU 1 to category NAP through the label CreatePlu gives it.
        var stats = new SaleStats(new ArticleCategoryHelper(new[] { category }, new[] { StockContextFixture.CreatePlu(1, "Káva", 1.5m) }), new SaleStatsOptionsBuilder().Build(), "EUR")
            .Add(new PurchaseContext(sale, null));

        await new SaleStatsExportService(NullLoggerFactory.Instance).ExportSaleStatsAsync(stats, filePath, CancellationToken.None);

        using var workbook = new XLWorkbook(filePath);
        // Row 1 holds the headers, so the single PLU is on row 2.
        var row = workbook.Worksheet("Statistiky_predaja").Row(2);
        // Expected cells are tag, category label, category name, PLU name, quantity 3, and sales 3
        // × 1.5 = 4.5.
        Assert.Equal(("Bar", "NAP", "Nápoje", "Káva", 3m, 4.5m),
            (row.Cell(1).GetString(), row.Cell(2).GetString(), row.Cell(3).GetString(), row.Cell(6).GetString(), row.Cell(7).GetValue<decimal>(), row.Cell(9).GetValue<decimal>()));
    }

    [Fact]
    public async Task Sale_statistics_without_sales_are_written_with_the_header_row_only()
    {
        var stats = new SaleStats(new ArticleCategoryHelper(Array.Empty<ArticleCategory>(), Array.Empty<Plu>()), new SaleStatsOptionsBuilder().Build(), "EUR");

        await new SaleStatsExportService(NullLoggerFactory.Instance).ExportSaleStatsAsync(stats, filePath, CancellationToken.None);

        using var workbook = new XLWorkbook(filePath);
        var sheet = workbook.Worksheet("Statistiky_predaja");
        // With no sales, row 1 with the headers is the last used row.
        Assert.Equal(("Analytická skupina", 1), (sheet.Cell(1, 1).GetString(), sheet.LastRowUsed()!.RowNumber()));
    }
}
