using CyroRex.Portos.Link.Business.Models.Synchronization;
using CyroRex.Portos.Link.Modules.Plus.Configuration;
using CyroRex.Portos.Link.Modules.Plus.Services;
using CyroRex.Portos.Link.Modules.Plus.Services.Csv;
using Xunit;

namespace PortosLink.Modules.Tests;

public sealed class PlusCsvTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test works on its own file under a fresh
    /// GUID name, and Dispose deletes it.
    /// </summary>
    private readonly string filePath = Path.Combine(Path.GetTempPath(), $"tovary-{Guid.NewGuid():N}.csv");

    public void Dispose() => File.Delete(filePath);

    [Fact]
    public async Task Plus_exported_to_csv_are_created_by_an_import_into_an_empty_stock()
    {
        var service = new CsvStockService();
        var server = new StockContextFixture(StockContextFixture.CreatePlu(1, "Káva", 1.5m), StockContextFixture.CreatePlu(2, "Čaj", 1.2m));
        await service.ExportAsync(filePath, server, CancellationToken.None);

        // The target stock has no PLUs, so no row from the file can match an existing PLU, and
        // every row must become a creation.
        var builder = new StockDeltaContextBuilder(new StockContextFixture(), "EUR", new PlusModuleSettingsDto());
        service.BindTo(filePath, builder);
        var context = builder.Build();

        Assert.All(context.Plus, i => Assert.Equal(DeltaState.Creation, i.State));
        // "NAP" comes from CreatePlu, so the category label has to survive the round trip through
        // the CSV.
        Assert.Equal(new[] { (1, "Káva", 1.5m, "NAP"), (2, "Čaj", 1.2m, "NAP") },
            context.Plus.Select(i => (i.NewInstance!.Code, i.NewInstance.Name, i.NewInstance.RetailPrice.Amount, i.NewInstance.ArticleCategoryLabel)));
    }

    [Fact]
    public async Task Plus_imported_back_into_their_stock_leave_nothing_to_synchronize()
    {
        var service = new CsvStockService();
        var server = new StockContextFixture(StockContextFixture.CreatePlu(1, "Káva", 1.5m));
        await service.ExportAsync(filePath, server, CancellationToken.None);

        // The builder is compared against the same server the file was written from, so every row
        // finds an identical PLU.
        var builder = new StockDeltaContextBuilder(server, "EUR", new PlusModuleSettingsDto());
        service.BindTo(filePath, builder);

        Assert.False(builder.Build().ContainsPendingItem());
    }
}
