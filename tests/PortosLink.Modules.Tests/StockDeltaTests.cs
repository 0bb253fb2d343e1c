using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Link.Business.Models.Synchronization;
using CyroRex.Portos.Link.Modules.Plus.Configuration;
using CyroRex.Portos.Link.Modules.Plus.Models;
using CyroRex.Portos.Link.Modules.Plus.Services;
using CyroRex.Portos.Link.Modules.Plus.Services.Xls.Models;
using Xunit;

namespace PortosLink.Modules.Tests;

public sealed class StockDeltaTests
{
    /// <summary>
    /// The rows are applied to the given server in EUR with default module settings.
    /// </summary>
    private static IStockDeltaContext Build(StockContextFixture server, params PluXlsRow[] rows)
    {
        var builder = new StockDeltaContextBuilder(server, "EUR", new PlusModuleSettingsDto());
        builder.AddPlus(rows);
        return builder.Build();
    }

    [Fact]
    public void A_received_quantity_becomes_an_income_stock_transfer()
    {
        // A positive delta of 5 must yield only an income.
        var context = Build(new StockContextFixture(StockContextFixture.CreatePlu(1, "Káva", 1.5m)),
            new PluXlsRow { StockName = "S01", Code = 1, StockQuantityDelta = 5m });

        Assert.True(context.TryGetIncomeStockTransfer(PortosPrincipal.CreateAnonymous(), out var income));
        Assert.False(context.TryGetOutcomeStockTransfer(PortosPrincipal.CreateAnonymous(), out _));
        var item = Assert.Single(income.Items);
        Assert.Equal(StockTransferType.Income, income.Type);
        // An income has no source PLU. The destination takes VAT 20 % from category 1 of the
        // fixture.
        Assert.Null(item.SourcePlu);
        Assert.Equal((1, 5m, 20m), (item.DestinationPlu!.Code, item.DestinationPlu.Quantity.Amount, (decimal)item.DestinationPlu.Vat.Rate));
    }

    [Fact]
    public void An_issued_quantity_becomes_an_outcome_stock_transfer_of_its_absolute_quantity()
    {
        // A delta of −2 becomes an outcome whose source quantity is the absolute value, 2.
        var context = Build(new StockContextFixture(StockContextFixture.CreatePlu(1, "Káva", 1.5m)),
            new PluXlsRow { StockName = "S01", Code = 1, StockQuantityDelta = -2m });

        Assert.True(context.TryGetOutcomeStockTransfer(PortosPrincipal.CreateAnonymous(), out var outcome));
        var item = Assert.Single(outcome.Items);
        Assert.Equal((StockTransferType.Outcome, 2m), (outcome.Type, item.SourcePlu!.Quantity.Amount));
    }

    [Fact]
    public void A_row_without_a_code_takes_the_next_free_code_of_its_stock()
    {
        // Code 7 is taken in S01, so the row without a code must get 8.
        var context = Build(new StockContextFixture(StockContextFixture.CreatePlu(7, "Káva", 1.5m)),
            new PluXlsRow { StockName = "S01", Name = "Kakao", RetailPrice = 2m });

        var delta = Assert.Single(context.Plus);
        Assert.Equal((DeltaState.Creation, 8, "Kakao"), (delta.State, delta.NewInstance!.Code, delta.NewInstance.Name));
    }

    [Fact]
    public void A_price_without_vat_is_raised_by_the_rate_of_the_vat_category()
    {
        // Code 1 already exists, so this is an update: 2.00 × (1 + 20/100) = 2.40.
        var context = Build(new StockContextFixture(StockContextFixture.CreatePlu(1, "Káva", 1.5m)),
            new PluXlsRow { StockName = "S01", Code = 1, VatCategoryNumber = 1, RetailPriceExcludingVat = 2m });

        var delta = Assert.Single(context.Plus);
        Assert.Equal((DeltaState.Update, 2.4m), (delta.State, delta.NewInstance!.RetailPrice.Amount));
    }

    [Fact]
    public void Marking_for_delete_marks_only_the_selected_data_sets()
    {
        // No rows are given, so only the marking below produces pending items.
        var context = Build(new StockContextFixture(StockContextFixture.CreatePlu(1, "Káva", 1.5m)));

        context.MarkAllForDelete(StockContextMaskOptions.Plus);

        Assert.Equal(DeltaState.Deletion, Assert.Single(context.Plus).State);
        // The fixture's stock S01 is not in the marked set, so the stock set gets no deletion.
        Assert.Empty(context.Stocks);
        Assert.True(context.ContainsPendingItem(StockContextMaskOptions.Plus));
        Assert.False(context.ContainsPendingItem(StockContextMaskOptions.Stocks));
    }
}
