/*
 * Stock data as six read-only lists, one for each entity kind: article categories, Plus, order
 * endpoints, stocks, VAT models and companies.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

internal interface IStockContext
{
    IReadOnlyList<ArticleCategory> ArticleCategories { get; }

    IReadOnlyList<Plu> Plus { get; }

    IReadOnlyList<OrderEndpoint> OrderEndpoints { get; }

    IReadOnlyList<Stock> Stocks { get; }

    IReadOnlyList<VatModel> Vats { get; }

    IReadOnlyList<Company> Companies { get; }
}
