/*
 * Checks that StockDeltaContextBuilder orders recipe PLUs so that a recipe made from another
 * recipe is sent after it, even when unrelated recipes sit between them in the input. Recipe turns
 * a fixture PLU into a recipe with no stock quantity or value. Its receipt holds one piece of the
 * given component.
 */
using CyroRex.Math;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Plus.Configuration;
using CyroRex.Portos.Link.Modules.Plus.Services;
using CyroRex.Portos.Link.Modules.Plus.Services.Xls.Models;
using Xunit;

namespace PortosLink.Modules.Tests;

public sealed class PluReceiptDependencyComparerTests
{
    private static Plu Recipe(int code, string name, Plu component)
    {
        var plu = StockContextFixture.CreatePlu(code, name, 3m);
        plu.Type = PluType.Recipe;
        plu.StockQuantity = null;
        plu.StockValue = null;
        plu.Receipt = new PluReceipt { new PluReceiptItem(PluId.Create(component), new Quantity(1m, "ks")) };
        return plu;
    }

    [Fact]
    public void A_recipe_is_sent_after_the_recipe_it_is_made_from_with_unrelated_recipes_between_them()
    {
        var milk = StockContextFixture.CreatePlu(3, "Mlieko", 1m);
        var foam = Recipe(2, "Pena", milk);
        var cocoa = Recipe(9, "Kakao", milk);
        var latte = Recipe(8, "Latte", milk);
        var cappuccino = Recipe(1, "Cappuccino", foam);
        var builder = new StockDeltaContextBuilder(new StockContextFixture(milk, foam, cocoa, latte, cappuccino), "EUR", new PlusModuleSettingsDto());
        // The rows arrive as 1, 9, 8, 2: Cappuccino (made from Pena, code 2) comes first and Pena
        // last. Kakao and Latte, which use only milk, sit between them.
        builder.AddPlus(new[] { 1, 9, 8, 2 }.Select(code => new PluXlsRow { StockName = "S01", Code = code, RetailPrice = 4m }));

        var codes = builder.Build().Plus.GetOrderedItems().Select(i => i.NewInstance!.Code).ToList();

        // Only the relative order of codes 2 and 1 is asserted, and the failure message shows the
        // full order.
        Assert.True(codes.IndexOf(2) < codes.IndexOf(1), string.Join(",", codes));
    }
}
