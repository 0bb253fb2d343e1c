using CyroRex.Math;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Plus.Models;

namespace PortosLink.Modules.Tests;

/// <summary>
/// A server's stock context: PLUs of the stock S01 and the VAT of category 1 (20 %).
/// </summary>
internal sealed class StockContextFixture : IStockContext
{
    /// <summary>
    /// Only the given PLUs vary. Stock S01 and category NAP are always present, so rows that name
    /// them find a match.
    /// </summary>
    public StockContextFixture(params Plu[] plus)
    {
        Plus = plus;
        Stocks = new[] { new Stock { Name = "S01" } };
        ArticleCategories = new[] { new ArticleCategory("NAP", "Nápoje") };
    }

    public IReadOnlyList<ArticleCategory> ArticleCategories { get; }

    public IReadOnlyList<Plu> Plus { get; }

    public IReadOnlyList<OrderEndpoint> OrderEndpoints { get; } = Array.Empty<OrderEndpoint>();

    public IReadOnlyList<Stock> Stocks { get; }

    /// <summary>
    /// StockDeltaTests relies on this rate: a net price of 2.00 in category 1 becomes 2.40.
    /// </summary>
    public IReadOnlyList<VatModel> Vats { get; } = new[] { new VatModel(1) { Rate = 20m } };

    public IReadOnlyList<Company> Companies { get; } = Array.Empty<Company>();

    /// <summary>
    /// The Id joins stock and code, e.g. "S01-1" for code 1.
    /// </summary>
    public static Plu CreatePlu(int code, string name, decimal retailPrice) => new()
    {
        Id = $"S01-{code}",
        StockName = "S01",
        Code = code,
        Name = name,
        ArticleCategoryLabel = "NAP",
        Unit = "ks",
        VatCategory = 1,
        RetailPrice = new UnitPrice(retailPrice, "EUR"),
        Type = PluType.StockItem,
        IsActive = true,
        IsDiscountAllowed = true,
        Codes = new PluCodes(),
        OrderEndpointNames = new OrderEndpointNames(),
        PriceHistory = new PluPriceHistory(),
        StockQuantity = new Quantity(10m, "ks"),
        StockValue = new UnitPrice(0m, "EUR"),
    };
}
